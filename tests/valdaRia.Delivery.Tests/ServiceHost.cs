/*
 * Builds one isolated copy of the delivery service per test. A fresh temp Root holds its SQLite
 * database and its storage, eDoc and mail folders. The bus exchange and queue names carry Root's
 * folder name, so parallel hosts keep separate messages. Configuration layers appsettings.json,
 * then the values here, then the caller's settings, with loopback gateway addresses pointed at the
 * optional local gateway app. Tests seed and query through short-lived scopes, publish through the
 * service's own event bus, poll with WaitUntil, and dispose the host to stop the gateways and
 * delete Root.
 */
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
    /// <summary>
    /// A new Guid per host gives every instance its own folder and, through the folder's name, its
    /// own bus exchange and queue.
    /// </summary>
    public string Root { get; } = Path.Combine(Path.GetTempPath(), "valdaria-tests", Guid.NewGuid().ToString("N"));
    public ServiceProvider Provider { get; }
    public List<string> Logs { get; } = new();

    /// <param name="withGateways">Starts stubs/Gateways on a free port (data under Root/gateways)
    /// and points every address of appsettings.json at it.</param>
    public ServiceHost(Dictionary<string, string> settings = null, bool withGateways = false)
    {
        Directory.CreateDirectory(Root);
        // Read here only to find gateway addresses to rewrite; the final configuration reads the
        // file again.
        var fileSettings = new ConfigurationBuilder()
            .AddJsonFile(Path.Combine(AppContext.BaseDirectory, "appsettings.json"), optional: true)
            .Build();
        if (withGateways)
        {
            // Port 0 lets the OS pick a free port. The bound address is read back from Urls after
            // a blocking start, because a constructor cannot await.
            gateways = Gateways.GatewayApp.Create("http://127.0.0.1:0", Path.Combine(Root, "gateways"));
            gateways.StartAsync().GetAwaiter().GetResult();
            GatewayUrl = gateways.Urls.First();
        }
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
        foreach (var pair in fileSettings.AsEnumerable().Where(p => GatewayUrl != null && p.Value?.StartsWith("http://127.0.0.1:5080") == true))
        {
            values[pair.Key] = GatewayUrl + pair.Value["http://127.0.0.1:5080".Length..];
        }
        // Caller settings are written last, so they override both the defaults above and the
        // rewritten gateway addresses.
        foreach (var (key, value) in settings ?? new())
        {
            values[key] = value;
        }
        // The in-memory collection is added after the file, so each of its keys wins over the same
        // key in appsettings.json.
        var configuration = new ConfigurationBuilder()
            .AddJsonFile(Path.Combine(AppContext.BaseDirectory, "appsettings.json"), optional: true)
            .AddInMemoryCollection(values)
            .Build();

        var services = new ServiceCollection();
        // Every log line of the service lands in Logs, whatever its category or level.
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
        // Called on every seed, so tests that never start the host still get a schema; it does
        // nothing once the database exists.
        db.Database.EnsureCreated();
        db.AddRange(entities);
        db.SaveChanges();
    }

    /// <summary>
    /// Each call gets a new scope and DbContext, so polling sees fresh rows rather than tracked
    /// ones. The query must materialise its result, because the context is disposed on return.
    /// </summary>
    public T Query<T>(Func<ValdaRiaDbContext, T> query)
    {
        using var scope = Provider.CreateScope();
        return query(scope.ServiceProvider.GetRequiredService<ValdaRiaDbContext>());
    }

    private readonly Microsoft.AspNetCore.Builder.WebApplication gateways;

    /// <summary>
    /// The base address of the outside hosts' stand-in (stubs/Gateways), when started.
    /// </summary>
    public string GatewayUrl { get; }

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
                // An exception counts as not yet, for example Single on a table that is still
                // empty.
                if (condition()) return true;
            }
            catch (Exception)
            {
                // the state may not exist yet
            }
            await Task.Delay(200);
        }
        // One last check after the deadline, outside the try, so an exception there reaches the
        // test instead of turning into false.
        return condition();
    }

    public async ValueTask DisposeAsync()
    {
        // Gateways and provider are stopped before Root is deleted; a locked or denied file leaves
        // the folder behind rather than failing the test.
        if (gateways != null) await gateways.DisposeAsync();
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
            // Handlers may log from several threads at once, so the lock keeps List.Add
            // consistent; scopes are ignored and every level is enabled.
            lock (lines) lines.Add(formatter(state, exception));
        }
    }
}
