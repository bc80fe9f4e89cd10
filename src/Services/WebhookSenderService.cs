using System.Net.Http.Json;
using Polly;
using valdaRia.Delivery.Domain.Interfaces.Webhooks;
using valdaRia.Domain.Core.Enums;

namespace valdaRia.Delivery.Domain.Services;

/// <summary>
/// POSTs the event as JSON to the webhook URL, retried up to maxRetries times on a failure.
/// </summary>
public class WebhookSenderService(IHttpClientFactory httpClientFactory) : IWebhookSenderService
{
    public async Task SendWebhookAsync(string etaxNo, string documentNo, string companyCode, Uri webhookUrl, WebhookEventType eventType, int maxRetries = 3)
    {
        var payload = new { etaxNo, documentNo, companyCode, eventType = eventType.ToString() };
        using var response = await Policy
            .Handle<HttpRequestException>()
            .OrResult<HttpResponseMessage>(r => !r.IsSuccessStatusCode)
            .WaitAndRetryAsync(maxRetries, attempt => TimeSpan.FromSeconds(attempt))
            .ExecuteAsync(() => httpClientFactory.CreateClient().PostAsJsonAsync(webhookUrl, payload));
        response.EnsureSuccessStatusCode();
    }
}
