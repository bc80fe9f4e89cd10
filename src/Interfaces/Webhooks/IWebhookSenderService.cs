using valdaRia.Domain.Core.Enums;
using System;
using System.Threading.Tasks;

namespace valdaRia.Delivery.Domain.Interfaces.Webhooks;

/// <summary>
/// Sends event notifications to a configured endpoint, with bounded retries.
/// </summary>
public interface IWebhookSenderService
{
    /// <summary>
    /// Sends a webhook notification with event payload.
    /// </summary>
    /// <param name="etaxNo">ETaxNo of the document that triggered the event.</param>
    /// <param name="documentNo">DocumentNo of the document that triggered the event.</param>
    /// <param name="companyCode">Company code</param>
    /// <param name="webhookUrl">Webhook endpoint URL</param>
    /// <param name="eventType">Event type</param>
    /// <param name="maxRetries">Maximum number of retry attempts (default: 3)</param>
    Task SendWebhookAsync(
        string etaxNo,
        string documentNo,
        string companyCode,
        Uri webhookUrl,
        WebhookEventType eventType,
        int maxRetries = 3);
}
