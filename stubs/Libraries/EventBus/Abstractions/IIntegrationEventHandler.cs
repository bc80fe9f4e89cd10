// Stand-in for the in-house EventBus library: handler contracts for integration events.
using EventBus.Events;

namespace EventBus.Abstractions;

/// <summary>Marker for integration event handlers.</summary>
public interface IIntegrationEventHandler
{
}

/// <summary>Handles one integration event type.</summary>
public interface IIntegrationEventHandler<in TIntegrationEvent> : IIntegrationEventHandler
    where TIntegrationEvent : IntegrationEvent
{
    /// <summary>Handles one received event.</summary>
    Task Handle(TIntegrationEvent @event);
}
