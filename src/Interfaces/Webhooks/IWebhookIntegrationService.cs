using valdaRia.Delivery.Domain.ViewModels;
using valdaRia.Domain.Core.Enums;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace valdaRia.Delivery.Domain.Interfaces.Webhooks;

/// <summary>
/// Reads webhook settings per company and checks which event types each one fires.
/// </summary>
public interface IWebhookIntegrationService
{
    /// <summary>
    /// Gets all webhook settings for a company.
    /// </summary>
    /// <param name="companyCode">Company code</param>
    /// <returns>List of webhook settings with their event configurations</returns>
    Task<List<WebhookSettingViewModel>> GetWebhookSettingsAsync(string companyCode);

    /// <summary>
    /// Checks if a specific event type is enabled for a webhook setting.
    /// </summary>
    /// <param name="setting">Webhook setting</param>
    /// <param name="eventType">Event type to check</param>
    /// <returns>True if event is enabled</returns>
    bool IsEventEnabled(WebhookSettingViewModel setting, WebhookEventType eventType);
}
