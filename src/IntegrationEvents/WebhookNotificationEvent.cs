/*
 * Carries EtaxNo, a document number, a company code and a webhook event type as an integration
 * event, with all four set together by the constructor and left publicly settable afterwards.
 */
using valdaRia.Domain.Core.Enums;
using EventBus.Events;

namespace valdaRia.Delivery.Domain.IntegrationEvents
{
    public class WebhookNotificationEvent : IntegrationEvent
    {
        /// <summary>
        /// No argument is checked, so null or empty strings are stored as given.
        /// </summary>
        public WebhookNotificationEvent(string etaxNo, string documentNo, string companyCode, WebhookEventType eventType)
        {
            EtaxNo = etaxNo;
            DocumentNo = documentNo;
            CompanyCode = companyCode;
            EventType = eventType;
        }

        public string EtaxNo { get; set; }
        public string DocumentNo { get; set; }
        public string CompanyCode { get; set; }
        public WebhookEventType EventType { get; set; }
    }
}
