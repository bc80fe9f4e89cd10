/*
 * Declares an integration event with no data and only a private constructor, so outside code
 * cannot create it with new.
 */
using EventBus.Events;
using Gofive.Hsm.Core;

namespace valdaRia.Delivery.Domain.IntegrationEventHandlers;

public class ProcessTaskRetryEmailDeliveryEvent : IntegrationEvent
{
    private ProcessTaskRetryEmailDeliveryEvent()
    {
    }
}
