/*
 * Integration event that declares no fields, so it carries only what IntegrationEvent itself
 * holds.
 */
using EventBus.Events;

namespace valdaRia.Delivery.Domain.IntegrationEvents;

public class ProcessTaskRetryEmailDeliveryEvent : IntegrationEvent
{
}
