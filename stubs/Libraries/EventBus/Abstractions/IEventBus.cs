// Stand-in for the in-house EventBus library: the bus contract.
using EventBus.Events;

namespace EventBus.Abstractions;

/// <summary>Publishes integration events and subscribes handlers to them.</summary>
public interface IEventBus
{
    /// <summary>Publishes an event; its class name is the routing key.</summary>
    Task PublishAsync(IntegrationEvent @event);

    /// <summary>Registers handler <typeparamref name="TH"/> for events of type <typeparamref name="T"/>.</summary>
    void Subscribe<T, TH>()
        where T : IntegrationEvent
        where TH : IIntegrationEventHandler<T>;
}
