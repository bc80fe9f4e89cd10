using Microsoft.EntityFrameworkCore;
using valdaRia.Delivery.Domain.Interfaces.Webhooks;
using valdaRia.Delivery.Domain.ViewModels;
using valdaRia.Domain.Core.Enums;
using valdaRia.Domain.Core.Models;

namespace valdaRia.Delivery.Domain.Services;

/// <summary>
/// A company's webhook settings and their events from the database; an event type is enabled for a
/// setting when one of its events has that type as its Event.
/// </summary>
public class WebhookIntegrationService(ValdaRiaDbContext db) : IWebhookIntegrationService
{
    public Task<List<WebhookSettingViewModel>> GetWebhookSettingsAsync(string companyCode) =>
        db.WebhookSettings
            .Where(x => x.CompanyCode == companyCode)
            .Select(x => new WebhookSettingViewModel
            {
                ProfileName = x.ProfileName,
                WebHookUrl = x.WebHookUrl,
                Events = x.Events.Select(e => new WebhookEventViewModel { Topic = e.Topic, Event = e.Event, TopicEvent = e.TopicEvent }).ToList()
            })
            .ToListAsync();

    public bool IsEventEnabled(WebhookSettingViewModel setting, WebhookEventType eventType) =>
        setting.Events?.Any(e => e.Event == (int)eventType) == true;
}
