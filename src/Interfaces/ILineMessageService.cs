/*
 * Declares sending a LINE push message, with the channel access token passed in on each call.
 */
using valdaRia.Delivery.Domain.ViewModels.LineMessaging;
using System.Threading.Tasks;

namespace valdaRia.Delivery.Domain.Interfaces
{
    public interface ILineMessageService
    {
        Task<SendLineMessageResponse> SendPushMessageAsync(SendLineMessageRequest request, string channelAccessToken);
    }
}
