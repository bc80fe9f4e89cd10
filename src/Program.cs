/*
 * Builds and runs the delivery host. ConfigureServices binds the settings sections, sets the
 * static encryption key and registers the SQLite DbContext, MediatR, AutoMapper and HTTP clients.
 * It then registers the classes of this assembly by reflection. StartAsync must run on the built
 * provider before the host runs, because it creates the database file and its schema and
 * subscribes each integration event handler before consuming starts. Publishers reach the bus as
 * IEventBus, and StartAsync subscribes on that same RabbitMQEventBus instance.
 */
using EventBus.Abstractions;
using EventBus.RabbitMQ;
using Gofive.Hsm.Core;
using Gofive.Hsm.Core.Interfaces;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using valdaRia.Core.Domain.Helpers;
using valdaRia.Core.Domain.Models;
using valdaRia.Delivery.Domain.Models.SmsMkt;
using valdaRia.Domain.Core.Models;

namespace valdaRia.Delivery.Domain;

/// <summary>
/// Starts the delivery service: the composition below, the database and the bus subscriptions.
/// </summary>
public static class Program
{
    public static async Task Main(string[] args)
    {
        // Setting ContentRootPath to the executable's folder makes the appsettings files load from
        // there, not from the working directory.
        var builder = Host.CreateApplicationBuilder(new HostApplicationBuilderSettings
        {
            Args = args,
            ContentRootPath = AppContext.BaseDirectory
        });
        ConfigureServices(builder.Services, builder.Configuration);

        using var host = builder.Build();
        await StartAsync(host.Services);
        await host.RunAsync();
    }

    /// <summary>
    /// Registers the whole service: settings, database, kernel, MediatR handlers, every
    /// implementation of the service's own interfaces and the integration event handlers.
    /// </summary>
    public static void ConfigureServices(IServiceCollection services, IConfiguration configuration)
    {
        var assembly = typeof(Program).Assembly;

        services.Configure<AppSettings>(configuration.GetSection("AppSettings"));
        services.Configure<MailSettings>(configuration.GetSection("Mail"));
        services.Configure<SmsMktSettings>(configuration.GetSection("SmsMkt"));
        services.Configure<EventBusSettings>(configuration.GetSection("EventBus"));
        // This is static and process-wide, so every user of EncryptionHelper sees this value; it
        // is null when the key is missing from configuration.
        EncryptionHelper.Key = configuration["AppSettings:EncryptionKey"];

        services.AddDbContext<ValdaRiaDbContext>(options => options.UseSqlite(configuration.GetConnectionString("ValdaRia")));
        services.AddMediatR(cfg => cfg.RegisterServicesFromAssembly(assembly));
        services.AddAutoMapper(cfg => { }, assembly);
        services.AddHttpClient();

        services.AddSingleton<RabbitMQEventBus>();
        services.AddSingleton<IEventBus>(sp => sp.GetRequiredService<RabbitMQEventBus>());
        services.AddSingleton<IPdfEncrypter, PdfEncrypter>();

        foreach (var type in assembly.GetTypes().Where(t => t.IsClass && !t.IsAbstract && !t.IsGenericTypeDefinition))
        {
            // Only interfaces whose namespace starts with "valdaRia." are registered, each as
            // scoped. If two classes implement the same one, resolving a single service gives the
            // last one registered.
            foreach (var contract in type.GetInterfaces().Where(i => i.Namespace?.StartsWith("valdaRia.") == true))
            {
                services.AddScoped(contract, type);
            }

            if (type.GetInterfaces().Any(IsIntegrationEventHandler))
            {
                // Handlers are also registered by their own concrete type, as transient, so each
                // resolution gets a new instance.
                services.AddTransient(type);
            }
        }
    }

    /// <summary>
    /// Creates the database and subscribes every integration event handler to the bus.
    /// </summary>
    public static async Task StartAsync(IServiceProvider provider, CancellationToken cancellationToken = default)
    {
        using (var scope = provider.CreateScope())
        {
            var database = scope.ServiceProvider.GetRequiredService<ValdaRiaDbContext>().Database;
            // The SQLite file's folder must exist before EnsureCreated can create the file, and a
            // relative DataSource resolves against the current directory.
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(database.GetDbConnection().DataSource)));
            await database.EnsureCreatedAsync(cancellationToken);
        }

        var bus = provider.GetRequiredService<RabbitMQEventBus>();
        var subscribe = typeof(RabbitMQEventBus).GetMethod(nameof(RabbitMQEventBus.Subscribe));
        foreach (var type in typeof(Program).Assembly.GetTypes().Where(t => t.IsClass && !t.IsAbstract))
        {
            foreach (var handler in type.GetInterfaces().Where(IsIntegrationEventHandler))
            {
                // There is one subscription per handled event: Subscribe<TEvent, THandler> gets
                // the interface's event type and the class, so a class handling two events
                // subscribes twice.
                subscribe.MakeGenericMethod(handler.GetGenericArguments()[0], type).Invoke(bus, null);
            }
        }
        await bus.StartConsumingAsync(cancellationToken);
    }

    private static bool IsIntegrationEventHandler(Type type) =>
        type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IIntegrationEventHandler<>);
}
