/*
 * A bus message carrying only the e-tax number, which becomes a transfer command.
 */
using System;
using EventBus.Events;

namespace valdaRia.Delivery.Domain.IntegrationEvents;

public class ProcessTaskTransferRdIntegrationEvent : IntegrationEvent
{
    public ProcessTaskTransferRdIntegrationEvent(String eTaxNo)
    {
        ETaxNo = eTaxNo;
    }

    public string ETaxNo { get; set; }
}
