/*
 * Asks the shortener for a short link to one URL, with an optional title, using the endpoint and
 * API key from AppSettings.
 */
using System.Net.Http.Json;
using Microsoft.Extensions.Options;
using valdaRia.Core.Domain.Models;
using valdaRia.Delivery.Domain.Interfaces;
using valdaRia.Delivery.Domain.ViewModels;

namespace valdaRia.Delivery.Domain.Services;

/// <summary>
/// Short links from the URL shortener: POST {ShortenUrlEndpoint}/api/shorten; the short link is
/// {ShortenUrlEndpoint}/{code}.
/// </summary>
public class ShortenUrlService(IHttpClientFactory httpClientFactory, IOptionsSnapshot<AppSettings> appSettingsOptions) : IShortenUrlService
{
    public async Task<string> GenerateShortenUrl(string url, string? title)
    {
        var settings = appSettingsOptions.Value.GofiveShortenUrl;
        using var request = new HttpRequestMessage(HttpMethod.Post, $"{settings.ShortenUrlEndpoint}/api/shorten")
        {
            Content = JsonContent.Create(new ShortenUrlRequest { Url = url, Title = title })
        };
        // The API key goes in the X-Api-Key header of every request.
        request.Headers.Add("X-Api-Key", settings.ApiKey);

        using var response = await httpClientFactory.CreateClient().SendAsync(request);
        // A non-success status throws HttpRequestException instead of returning null.
        response.EnsureSuccessStatusCode();
        // The result is null when the body is JSON null or carries no ShortUrl.
        return (await response.Content.ReadFromJsonAsync<ShortenUrlResponse>())?.ShortUrl;
    }
}
