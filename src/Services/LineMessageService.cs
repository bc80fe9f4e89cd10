/*
 * Sends one push message with the caller's channel token and turns the reply body into either the
 * success or the error response type.
 */
using System.Net.Http.Headers;
using System.Text;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using valdaRia.Core.Domain.Models;
using valdaRia.Delivery.Domain.Interfaces;
using valdaRia.Delivery.Domain.ViewModels.LineMessaging;
using valdaRia.Domain.Core.Helpers;

namespace valdaRia.Delivery.Domain.Services;

/// <summary>
/// LINE push messages: POST to AppSettings.LineMessagingEndpoint with the channel access token as
/// bearer; a success answer is read as SendLineMessageSuccessResponse, any other as SendLineMessageErrorResponse.
/// </summary>
public class LineMessageService(IHttpClientFactory httpClientFactory, IOptionsSnapshot<AppSettings> appSettingsOptions) : ILineMessageService
{
    public async Task<SendLineMessageResponse> SendPushMessageAsync(SendLineMessageRequest request, string channelAccessToken)
    {
        // The endpoint is read from the options snapshot, so it follows configuration reloads
        // scope by scope.
        using var message = new HttpRequestMessage(HttpMethod.Post, appSettingsOptions.Value.LineMessagingEndpoint)
        {
            Content = new StringContent(JsonConvertNoNull.SerializeObject(request), Encoding.UTF8, "application/json")
        };
        message.Headers.Authorization = new AuthenticationHeaderValue("Bearer", channelAccessToken);

        // A non-success status does not throw here; only transport failures escape as exceptions.
        using var response = await httpClientFactory.CreateClient().SendAsync(message);
        string body = await response.Content.ReadAsStringAsync();
        // An empty error body falls back to the reason phrase, and an empty success body gives
        // null.
        return response.IsSuccessStatusCode
            ? JsonConvert.DeserializeObject<SendLineMessageSuccessResponse>(body)
            : JsonConvert.DeserializeObject<SendLineMessageErrorResponse>(body) ?? new SendLineMessageErrorResponse { Message = response.ReasonPhrase };
    }
}
