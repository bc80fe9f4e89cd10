/*
 * One webhook event entry: integer Topic and Event codes plus a TopicEvent string.
 */
namespace valdaRia.Delivery.Domain.ViewModels;

public class WebhookEventViewModel
{
    public int Topic { get; set; }
    public int Event { get; set; }
    public string? TopicEvent { get; set; }
}
