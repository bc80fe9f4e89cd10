// Stand-in for a company's webhook receiver: keeps each event POSTed to /webhooks/{name} under
// data/webhooks/{name}.
namespace Gateways;

public class WebhookReceiverEndpoints : IGatewayEndpoints
{
    public void Map(WebApplication app, string dataFolder)
    {
        var folder = Directory.CreateDirectory(Path.Combine(dataFolder, "webhooks")).FullName;

        app.MapPost("/webhooks/{name:regex(^[A-Za-z0-9_-]+$)}", async (string name, HttpRequest request) =>
        {
            var target = Directory.CreateDirectory(Path.Combine(folder, name)).FullName;
            using var reader = new StreamReader(request.Body);
            await File.WriteAllTextAsync(Path.Combine(target, Guid.NewGuid().ToString("N") + ".json"), await reader.ReadToEndAsync());
            return Results.Ok();
        });
    }
}
