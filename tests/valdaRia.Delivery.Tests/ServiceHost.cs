using EventBus.Abstractions;
using EventBus.Events;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using valdaRia.Delivery.Domain;
using valdaRia.Domain.Core.Models;

namespace valdaRia.Delivery.Tests;

/// <summary>
/// The service as Program composes it, on its own SQLite file, folders and bus queue, with the
/// log lines kept for the test to read.
/// </summary>
public sealed class ServiceHost : IAsyncDisposable
{
    public string Root { get; } = Path.Combine(Path.GetTempPath(), "valdaria-tests", Guid.NewGuid().ToString("N"));
    public ServiceProvider Provider { get; }
    public List<string> Logs { get; } = new();

    public ServiceHost(Dictionary<string, string> settings = null)
    {
        Directory.CreateDirectory(Root);
        var values = new Dictionary<string, string>
        {
            ["ConnectionStrings:ValdaRia"] = $"Data Source={Path.Combine(Root, "valdaria.db")}",
            ["AppSettings:StorageRoot"] = Path.Combine(Root, "storage"),
            ["AppSettings:EDocStorageRoot"] = Path.Combine(Root, "edoc"),
            ["AppSettings:EncryptionKey"] = "test-key",
            ["Mail:From"] = "sender@mailer.example",
            ["Mail:PickupDirectory"] = Path.Combine(Root, "mail"),
            ["EventBus:ExchangeName"] = "valdaria_test_" + Path.GetFileName(Root),
            ["EventBus:QueueName"] = "valdaria_test_" + Path.GetFileName(Root),
        };
        foreach (var (key, value) in settings ?? new())
        {
            values[key] = value;
        }
        var configuration = new ConfigurationBuilder()
            .AddJsonFile(Path.Combine(AppContext.BaseDirectory, "appsettings.json"), optional: true)
            .AddInMemoryCollection(values)
            .Build();

        var services = new ServiceCollection();
        services.AddLogging(b => b.AddProvider(new ListLoggerProvider(Logs)));
        services.AddSingleton<IConfiguration>(configuration);
        Program.ConfigureServices(services, configuration);
        Provider = services.BuildServiceProvider();
    }

    /// <summary>
    /// Creates the database and starts the bus subscriptions, as the started service does.
    /// </summary>
    public async Task<ServiceHost> StartAsync()
    {
        await Program.StartAsync(Provider);
        return this;
    }

    public void Seed(params object[] entities)
    {
        using var scope = Provider.CreateScope();
        var db = scope.ServiceProvider.GetRequiredService<ValdaRiaDbContext>();
        db.Database.EnsureCreated();
        db.AddRange(entities);
        db.SaveChanges();
    }

    public T Query<T>(Func<ValdaRiaDbContext, T> query)
    {
        using var scope = Provider.CreateScope();
        return query(scope.ServiceProvider.GetRequiredService<ValdaRiaDbContext>());
    }

    public Task PublishAsync(IntegrationEvent @event) => Provider.GetRequiredService<IEventBus>().PublishAsync(@event);

    /// <summary>
    /// Polls until the condition holds; false when it still fails after the timeout.
    /// </summary>
    public static async Task<bool> WaitUntil(Func<bool> condition, int seconds = 20)
    {
        var end = DateTime.UtcNow.AddSeconds(seconds);
        while (DateTime.UtcNow < end)
        {
            try
            {
                if (condition()) return true;
            }
            catch (Exception)
            {
                // the state may not exist yet
            }
            await Task.Delay(200);
        }
        return condition();
    }

    public async ValueTask DisposeAsync()
    {
        await Provider.DisposeAsync();
        try { Directory.Delete(Root, true); } catch (IOException) { } catch (UnauthorizedAccessException) { }
    }

    private sealed class ListLoggerProvider(List<string> lines) : ILoggerProvider
    {
        public ILogger CreateLogger(string categoryName) => new ListLogger(lines);
        public void Dispose() { }
    }

    private sealed class ListLogger(List<string> lines) : ILogger
    {
        public IDisposable BeginScope<TState>(TState state) => null;
        public bool IsEnabled(LogLevel logLevel) => true;
        public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter)
        {
            lock (lines) lines.Add(formatter(state, exception));
        }
    }
}
