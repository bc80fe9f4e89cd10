/*
 * Sends a webhook notification to each webhook configured for the event's company that has the
 * event type enabled, starting all sends together and waiting for all of them. When there are no
 * settings, nothing is sent. Any exception from the lookup or from sending is logged to
 * Exceptionless as critical and not rethrown.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using valdaRia.Core.Domain.Events;
using valdaRia.Delivery.Domain.IntegrationEvents;
using valdaRia.Delivery.Domain.Interfaces.Webhooks;
using EventBus.Abstractions;
using Exceptionless;

namespace valdaRia.Delivery.Domain.IntegrationEventHandlers;

public class WebhookNotificationEventHandler : IIntegrationEventHandler<WebhookNotificationEvent>
{
    private readonly IWebhookIntegrationService _webhookIntegrationService;
    private readonly IWebhookSenderService _webhookSenderService;

    public WebhookNotificationEventHandler(
        IWebhookIntegrationService webhookIntegrationService,
        IWebhookSenderService webhookSenderService)
    {
        _webhookIntegrationService = webhookIntegrationService;
        _webhookSenderService = webhookSenderService;
    }

    public async Task Handle(WebhookNotificationEvent @event)
    {
        try
        {
            var settings = await _webhookIntegrationService.GetWebhookSettingsAsync(@event.CompanyCode);

            // Null and empty settings both end here without calling the sender.
            if (settings == null || !settings.Any())
            {
                return;
            }

            // Process webhooks in parallel
            var tasks = settings
                .Where(s => _webhookIntegrationService.IsEventEnabled(s, @event.EventType))
                .Select(setting => _webhookSenderService.SendWebhookAsync(
                    @event.EtaxNo,
                    @event.DocumentNo,
                    @event.CompanyCode,
                    setting.WebHookUrl,
                    @event.EventType,
                    3));

            // WhenAll starts every selected send before awaiting; if any send fails, the await
            // throws once the rest finish, and the catch logs it.
            await Task.WhenAll(tasks);
        }
        catch (Exception ex)
        {
            _ = ex.ToExceptionless()
                .SetMessage($"Failed to process webhook notification (EventType: {@event.EventType}, DocumentNo: {@event.DocumentNo})")
                .AddObject(@event, "event")
                .SetProperty("EtaxNo", @event.EtaxNo)
                .SetProperty("DocumentNo", @event.DocumentNo)
                .SetProperty("EventType", @event.EventType)
                .SetProperty("CompanyCode", @event.CompanyCode)
                .AddTags("WebhookNotification")
                .MarkAsCritical()
                .Submit();
        }
    }
}
