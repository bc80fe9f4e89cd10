// Stand-in for the LINE Messaging API push endpoint: refuses a call without a bearer token, keeps
// each pushed message under data/line and answers with the sent message ids.
using System.Text.Json.Nodes;

namespace Gateways;

public class LineEndpoints : IGatewayEndpoints
{
    public void Map(WebApplication app, string dataFolder)
    {
        var folder = Directory.CreateDirectory(Path.Combine(dataFolder, "line")).FullName;

        app.MapPost("/line/v2/bot/message/push", async (HttpRequest request) =>
        {
            string authorization = request.Headers.Authorization;
            if (authorization?.StartsWith("Bearer ") != true || string.IsNullOrWhiteSpace(authorization[7..]))
            {
                return Results.Json(new { message = "Authentication failed. Confirm that the access token in the authorization header is valid." }, statusCode: 401);
            }
            var body = await JsonNode.ParseAsync(request.Body);
            if (string.IsNullOrEmpty((string)body?["to"]) || body["messages"] is not JsonArray { Count: > 0 } messages)
            {
                return Results.Json(new { message = "The request body has 1 error(s)" }, statusCode: 400);
            }
            var id = Guid.NewGuid().ToString("N");
            await File.WriteAllTextAsync(Path.Combine(folder, id + ".json"), body.ToJsonString());
            return Results.Json(new { sentMessages = messages.Select((_, i) => new { id = $"{id}-{i}", quoteToken = Guid.NewGuid().ToString("N") }) });
        });
    }
}
