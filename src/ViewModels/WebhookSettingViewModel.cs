/*
 * Webhook profile: a name, the target URL and the list of events it holds.
 */
using System;
using System.Collections.Generic;

namespace valdaRia.Delivery.Domain.ViewModels;

public class WebhookSettingViewModel
{
    public string? ProfileName { get; set; }
    public Uri? WebHookUrl { get; set; }
    public List<WebhookEventViewModel>? Events { get; set; }
}
