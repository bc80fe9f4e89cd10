// Stand-in for the in-house EventBus.RabbitMQ library: connection and topology settings of the bus.
namespace EventBus.RabbitMQ;

/// <summary>Settings of <see cref="RabbitMQEventBus"/>, bound from the "EventBus" configuration section.</summary>
public class EventBusSettings
{
    /// <summary>Broker host.</summary>
    public string HostName { get; set; } = "localhost";

    /// <summary>Broker AMQP port.</summary>
    public int Port { get; set; } = 5672;

    /// <summary>Broker user.</summary>
    public string UserName { get; set; } = "guest";

    /// <summary>Broker password.</summary>
    public string Password { get; set; } = "guest";

    /// <summary>Broker virtual host.</summary>
    public string VirtualHost { get; set; } = "/";

    /// <summary>Direct exchange every event is published to.</summary>
    public string ExchangeName { get; set; } = "valdaria_event_bus";

    /// <summary>Durable queue this service consumes from.</summary>
    public string QueueName { get; set; } = "valdaria_delivery";

    /// <summary>How many messages are handled at the same time.</summary>
    public int ConsumerConcurrency { get; set; } = 8;
}
