// Stand-in for the URL shortener: hands out short codes (kept as files under data/shortener).
using System.Text.Json;

namespace Gateways;

public class ShortenerEndpoints : IGatewayEndpoints
{
    private record ShortLink(string Url, string Title);

    public void Map(WebApplication app, string dataFolder)
    {
        var folder = Directory.CreateDirectory(Path.Combine(dataFolder, "shortener")).FullName;

        app.MapPost("/api/shorten", async (HttpRequest request) =>
        {
            if (string.IsNullOrEmpty(request.Headers["X-Api-Key"]))
            {
                return Results.Unauthorized();
            }
            var link = await request.ReadFromJsonAsync<ShortLink>();
            if (string.IsNullOrEmpty(link?.Url) || !Uri.IsWellFormedUriString(link.Url, UriKind.Absolute))
            {
                return Results.BadRequest();
            }
            var code = Convert.ToHexString(Guid.NewGuid().ToByteArray())[..8].ToLowerInvariant();
            await File.WriteAllTextAsync(Path.Combine(folder, code + ".json"), JsonSerializer.Serialize(link));
            return Results.Json(new { ShortUrl = $"{request.Scheme}://{request.Host}/{code}", LongUrl = link.Url, link.Title });
        });
    }
}
