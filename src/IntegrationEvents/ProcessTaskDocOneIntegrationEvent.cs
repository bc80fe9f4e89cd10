/*
 * Integration event pairing an eTax number with the DocOneFile record to process.
 */
using EventBus.Events;
using valdaRia.Delivery.Domain.Models.TOne;

namespace valdaRia.Delivery.Domain.IntegrationEvents;

public class ProcessTaskDocOneIntegrationEvent(string eTaxNo, DocOneFile docOneFile) : IntegrationEvent
{
    public string ETaxNo { get; set; } = eTaxNo;
    public DocOneFile DocOneFile { get; set; } = docOneFile;
}
