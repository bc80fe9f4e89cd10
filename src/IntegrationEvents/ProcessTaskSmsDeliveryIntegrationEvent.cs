/*
 * A bus message carrying only the e-tax number, which the delivery handler turns into an SMS
 * delivery command.
 */
using System;
using EventBus.Events;

namespace valdaRia.Delivery.Domain.IntegrationEvents;

public class ProcessTaskSmsDeliveryIntegrationEvent : IntegrationEvent
{
    public ProcessTaskSmsDeliveryIntegrationEvent(String eTaxNo)
    {
        ETaxNo = eTaxNo;
    }

    public string ETaxNo { get; set; }
}
