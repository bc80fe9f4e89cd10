// Stand-in for the in-house EventBus library: handler contracts for integration events.
using EventBus.Events;

namespace EventBus.Abstractions;

/// <summary>Handles one integration event type.</summary>
public interface IIntegrationEventHandler<in TIntegrationEvent>
    where TIntegrationEvent : IntegrationEvent
{
    /// <summary>Handles one received event.</summary>
    Task Handle(TIntegrationEvent @event);
}
