/*
 * Integration event scheduling an email delivery. It carries the eTax number, the document number
 * and a language string, each copied straight from the constructor arguments without checks.
 */
using EventBus.Events;

namespace valdaRia.Delivery.Domain.IntegrationEvents;

public class ProcessTaskScheduleEmailDeliveryIntegrationEvent : IntegrationEvent
{
    public ProcessTaskScheduleEmailDeliveryIntegrationEvent(string eTaxNo, string documentNo,string language)
    {
        ETaxNo = eTaxNo;
        DocumentNo = documentNo;
        Language = language;
    }

    public string ETaxNo { get; set; }
    public string DocumentNo { get; set; }
    public string Language { get; set; }
}
