// Stand-in for the outside HTTP hosts the delivery service calls (RD gateway, SMS gateway, URL
// shortener, LINE push API, webhook receivers): one small web program, only the endpoints the
// service calls, each keeping what it receives under the data folder.
namespace Gateways;

public static class Program
{
    public static void Main(string[] args)
    {
        var configuration = new ConfigurationBuilder().AddCommandLine(args).Build();
        var app = GatewayApp.Create(configuration["urls"] ?? "http://127.0.0.1:5080", configuration["data"] ?? "data/gateways");
        app.Run();
    }
}

/// <summary>
/// One group of endpoints of an outside host.
/// </summary>
public interface IGatewayEndpoints
{
    void Map(WebApplication app, string dataFolder);
}

public static class GatewayApp
{
    /// <summary>
    /// The web program with every endpoint group of this assembly, listening on the given URL.
    /// </summary>
    public static WebApplication Create(string url, string dataFolder)
    {
        Directory.CreateDirectory(dataFolder);
        var builder = WebApplication.CreateBuilder();
        builder.WebHost.UseUrls(url);
        builder.Logging.SetMinimumLevel(LogLevel.Warning);
        var app = builder.Build();
        foreach (var type in typeof(GatewayApp).Assembly.GetTypes().Where(t => t.IsClass && typeof(IGatewayEndpoints).IsAssignableFrom(t)))
        {
            ((IGatewayEndpoints)Activator.CreateInstance(type)).Map(app, dataFolder);
        }
        return app;
    }
}
