/*
 * Integration event carrying only the eTax number of an email delivery task.
 */
using EventBus.Events;

namespace valdaRia.Delivery.Domain.IntegrationEvents;

public class ProcessTaskEmailDeliveryIntegrationEvent(string eTaxNo) : IntegrationEvent
{
    public string ETaxNo { get; set; } = eTaxNo;
}
