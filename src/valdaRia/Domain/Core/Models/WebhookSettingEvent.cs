namespace valdaRia.Domain.Core.Models
{
    /// <summary>
    /// An event a webhook setting is enabled for; Event is a WebhookEventType value.
    /// </summary>
    public class WebhookSettingEvent
    {
        public int Id { get; set; }
        public int WebhookSettingId { get; set; }
        public int Topic { get; set; }
        public int Event { get; set; }
        public string TopicEvent { get; set; }
    }
}
