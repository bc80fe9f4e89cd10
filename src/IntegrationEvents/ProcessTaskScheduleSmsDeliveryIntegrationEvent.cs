/*
 * Integration event scheduling an SMS delivery for one document, identified by its eTax number and
 * document number, both stored unchecked.
 */
using EventBus.Events;

namespace valdaRia.Delivery.Domain.IntegrationEvents;

public class ProcessTaskScheduleSmsDeliveryIntegrationEvent : IntegrationEvent
{
    public ProcessTaskScheduleSmsDeliveryIntegrationEvent(string eTaxNo, string documentNo)
    {
        ETaxNo = eTaxNo;
        DocumentNo = documentNo;
    }

    public string ETaxNo { get; set; }
    public string DocumentNo { get; set; }
}
