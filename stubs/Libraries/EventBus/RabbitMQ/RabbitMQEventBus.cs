// Stand-in for the in-house EventBus.RabbitMQ library: the event bus over RabbitMQ (RabbitMQ.Client 7 async API).
using System.Collections.Concurrent;
using System.Reflection;
using System.Text;
using EventBus.Abstractions;
using EventBus.Events;
using Exceptionless;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using RabbitMQ.Client;
using RabbitMQ.Client.Events;

namespace EventBus.RabbitMQ;

/// <summary>
/// Publishes events to a direct exchange (routing key = event class name) and consumes one durable
/// queue; each message runs on its own task, up to <see cref="EventBusSettings.ConsumerConcurrency"/>
/// at once, with one DI scope per handler.
/// </summary>
public class RabbitMQEventBus : IEventBus, IAsyncDisposable
{
    private static readonly JsonSerializerSettings ReadSettings = new()
    {
        ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
        ContractResolver = new PrivateSetterContractResolver()
    };

    private readonly IServiceScopeFactory _scopeFactory;
    private readonly ILogger<RabbitMQEventBus> _logger;
    private readonly EventBusSettings _settings;
    private readonly ConcurrentDictionary<string, List<(Type EventType, Type HandlerType)>> _subscriptions = new();
    private readonly SemaphoreSlim _connectionLock = new(1, 1);
    private readonly SemaphoreSlim _publishLock = new(1, 1);
    private readonly SemaphoreSlim _consumeLock = new(1, 1);
    private readonly SemaphoreSlim _handlerSlots;
    private readonly CancellationTokenSource _stopping = new();
    private IConnection _connection;
    private IChannel _publishChannel;
    private IChannel _consumerChannel;
    private bool _disposed;

    /// <summary>Creates the bus; nothing connects until first use.</summary>
    public RabbitMQEventBus(IServiceScopeFactory scopeFactory, ILogger<RabbitMQEventBus> logger, IOptions<EventBusSettings> settings)
    {
        _scopeFactory = scopeFactory ?? throw new ArgumentNullException(nameof(scopeFactory));
        _logger = logger ?? throw new ArgumentNullException(nameof(logger));
        _settings = settings?.Value ?? new EventBusSettings();
        _handlerSlots = new SemaphoreSlim(Math.Max(1, _settings.ConsumerConcurrency));
    }

    /// <inheritdoc />
    public async Task PublishAsync(IntegrationEvent @event)
    {
        ArgumentNullException.ThrowIfNull(@event);
        var routingKey = @event.GetType().Name;
        var body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(@event));
        var properties = new BasicProperties
        {
            Persistent = true,
            ContentType = "application/json",
            MessageId = @event.Id.ToString(),
            Type = routingKey
        };

        await _publishLock.WaitAsync();
        try
        {
            if (_publishChannel is not { IsOpen: true })
            {
                var connection = await GetConnectionAsync(CancellationToken.None);
                _publishChannel = await connection.CreateChannelAsync();
                await DeclareExchangeAsync(_publishChannel, CancellationToken.None);
            }
            await _publishChannel.BasicPublishAsync(_settings.ExchangeName, routingKey, false, properties, body);
        }
        finally
        {
            _publishLock.Release();
        }
        _logger.LogDebug("Published {RoutingKey} {EventId}", routingKey, @event.Id);
    }

    /// <inheritdoc />
    public void Subscribe<T, TH>()
        where T : IntegrationEvent
        where TH : IIntegrationEventHandler<T>
    {
        var routingKey = typeof(T).Name;
        var handlers = _subscriptions.GetOrAdd(routingKey, _ => new List<(Type, Type)>());
        lock (handlers)
        {
            if (handlers.Contains((typeof(T), typeof(TH))))
            {
                _logger.LogWarning("{Handler} is already subscribed to {RoutingKey}", typeof(TH).Name, routingKey);
                return;
            }
            handlers.Add((typeof(T), typeof(TH)));
        }
        _logger.LogInformation("Subscribed {Handler} to {RoutingKey}", typeof(TH).Name, routingKey);
    }

    /// <summary>Declares the exchange and queue, binds every subscribed event name and starts consuming.</summary>
    public async Task StartConsumingAsync(CancellationToken cancellationToken)
    {
        await _consumeLock.WaitAsync(cancellationToken);
        try
        {
            if (_consumerChannel != null) return;
            var connection = await GetConnectionAsync(cancellationToken);
            var channel = await connection.CreateChannelAsync(cancellationToken: cancellationToken);
            await DeclareExchangeAsync(channel, cancellationToken);
            await channel.QueueDeclareAsync(_settings.QueueName, durable: true, exclusive: false, autoDelete: false,
                arguments: null, cancellationToken: cancellationToken);
            foreach (var routingKey in _subscriptions.Keys)
                await channel.QueueBindAsync(_settings.QueueName, _settings.ExchangeName, routingKey, cancellationToken: cancellationToken);
            await channel.BasicQosAsync(0, (ushort)Math.Clamp(_settings.ConsumerConcurrency, 1, ushort.MaxValue), false, cancellationToken);

            var consumer = new AsyncEventingBasicConsumer(channel);
            consumer.ReceivedAsync += (_, args) => OnReceivedAsync(channel, args);
            await channel.BasicConsumeAsync(_settings.QueueName, autoAck: false, consumer, cancellationToken);
            _consumerChannel = channel;
            _logger.LogInformation("Consuming {Queue} on {Exchange} for {Count} event names",
                _settings.QueueName, _settings.ExchangeName, _subscriptions.Count);
        }
        finally
        {
            _consumeLock.Release();
        }
    }

    /// <summary>Stops consuming and closes the channels and the connection; running handlers are not awaited.</summary>
    public async ValueTask DisposeAsync()
    {
        if (_disposed) return;
        _disposed = true;
        _stopping.Cancel();
        foreach (var channel in new[] { _consumerChannel, _publishChannel })
        {
            if (channel == null) continue;
            try { await channel.CloseAsync(); } catch (Exception ex) { _logger.LogDebug(ex, "Closing a channel failed"); }
            channel.Dispose();
        }
        if (_connection != null)
        {
            try { await _connection.CloseAsync(); } catch (Exception ex) { _logger.LogDebug(ex, "Closing the connection failed"); }
            _connection.Dispose();
        }
        GC.SuppressFinalize(this);
    }

    private async Task OnReceivedAsync(IChannel channel, BasicDeliverEventArgs args)
    {
        var routingKey = args.RoutingKey;
        var body = args.Body.ToArray(); // the delivered memory is only valid during this callback
        _logger.LogInformation("Received {RoutingKey}", routingKey);

        try
        {
            // Waiting here holds back further deliveries while every slot is busy.
            await _handlerSlots.WaitAsync(_stopping.Token);
        }
        catch (OperationCanceledException)
        {
            return; // shutting down: left unacked, the broker delivers it again
        }

        _ = Task.Run(async () =>
        {
            try
            {
                await ProcessAsync(routingKey, body);
            }
            finally
            {
                _handlerSlots.Release();
            }
        });

        try
        {
            await channel.BasicAckAsync(args.DeliveryTag, false);
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, "Ack of {RoutingKey} failed", routingKey);
        }
    }

    private async Task ProcessAsync(string routingKey, byte[] body)
    {
        if (!_subscriptions.TryGetValue(routingKey, out var handlers))
        {
            _logger.LogWarning("No handler subscribed to {RoutingKey}; message dropped", routingKey);
            return;
        }

        (Type EventType, Type HandlerType)[] snapshot;
        lock (handlers) snapshot = handlers.ToArray();
        var json = Encoding.UTF8.GetString(body);

        foreach (var (eventType, handlerType) in snapshot)
        {
            try
            {
                await using var scope = _scopeFactory.CreateAsyncScope();
                var handler = scope.ServiceProvider.GetRequiredService(handlerType);
                var @event = JsonConvert.DeserializeObject(json, eventType, ReadSettings);
                var handle = typeof(IIntegrationEventHandler<>).MakeGenericType(eventType).GetMethod("Handle")!;
                Task task;
                try
                {
                    task = (Task)handle.Invoke(handler, new[] { @event });
                }
                catch (TargetInvocationException ex) when (ex.InnerException != null)
                {
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                    throw;
                }
                if (task != null) await task;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "{Handler} failed on {RoutingKey}", handlerType.Name, routingKey);
                ex.ToExceptionless()
                    .AddTags("EventBus", routingKey)
                    .SetProperty("Handler", handlerType.FullName)
                    .AddObject(json, "message")
                    .Submit();
            }
        }
    }

    private Task DeclareExchangeAsync(IChannel channel, CancellationToken cancellationToken) =>
        channel.ExchangeDeclareAsync(_settings.ExchangeName, ExchangeType.Direct, durable: true, autoDelete: false,
            arguments: null, cancellationToken: cancellationToken);

    private async Task<IConnection> GetConnectionAsync(CancellationToken cancellationToken)
    {
        ObjectDisposedException.ThrowIf(_disposed, this);
        // Once made, the connection recovers by itself after a broker restart.
        if (_connection != null) return _connection;

        await _connectionLock.WaitAsync(cancellationToken);
        try
        {
            if (_connection != null) return _connection;
            var factory = new ConnectionFactory
            {
                HostName = _settings.HostName,
                Port = _settings.Port,
                UserName = _settings.UserName,
                Password = _settings.Password,
                VirtualHost = _settings.VirtualHost,
                AutomaticRecoveryEnabled = true,
                TopologyRecoveryEnabled = true
            };
            _connection = await factory.CreateConnectionAsync(cancellationToken);
            _logger.LogInformation("Connected to RabbitMQ at {Host}:{Port}", _settings.HostName, _settings.Port);
            return _connection;
        }
        finally
        {
            _connectionLock.Release();
        }
    }
}
