/*
 * Integration event that bundles an e-tax number, the document delivery request and the LINE
 * channel access token that the handler passes to the push message call.
 */
using valdaRia.Core.Domain.ViewModels;
using EventBus.Events;

namespace valdaRia.Delivery.Domain.Events
{
    public class SendLineMessageEvent(string eTaxNo, DeliveryModel docRequestDelivery, string channelAccessToken) : IntegrationEvent
    {
        public string ETaxNo { get; set; } = eTaxNo;
        public DeliveryModel DocRequestDelivery { get; set; } = docRequestDelivery;
        public string ChannelAccessToken { get; set; } = channelAccessToken;
    }
}
