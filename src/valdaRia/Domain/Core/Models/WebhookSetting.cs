namespace valdaRia.Domain.Core.Models
{
    /// <summary>
    /// A company's webhook: where its document events are posted, and which events.
    /// </summary>
    public class WebhookSetting
    {
        public int Id { get; set; }
        public string CompanyCode { get; set; }
        public string ProfileName { get; set; }
        public Uri WebHookUrl { get; set; }
        public List<WebhookSettingEvent> Events { get; set; }
    }
}
