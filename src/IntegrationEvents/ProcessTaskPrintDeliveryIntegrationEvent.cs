/*
 * Integration event for a print delivery task. The eTax and document numbers are required, while
 * the print number and the date cycle default to null. Those two have protected setters, so only
 * the constructor or a subclass can change them.
 */
using EventBus.Events;

namespace valdaRia.Delivery.Domain.IntegrationEvents;

public class ProcessTaskPrintDeliveryIntegrationEvent : IntegrationEvent
{
    public ProcessTaskPrintDeliveryIntegrationEvent(string eTaxNo, string documentNo, string? printNo = null, DateTime? dateCycle = null)
    {
        ETaxNo = eTaxNo;
        DocumentNo = documentNo;
        PrintNo = printNo;
        DateCycle = dateCycle;
    }
    public string ETaxNo { get; set; }
    public string DocumentNo { get; set; }
    public string? PrintNo { get; protected set; }
    public DateTime? DateCycle { get; protected set; }
}
