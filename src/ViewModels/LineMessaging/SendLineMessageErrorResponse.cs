using Newtonsoft.Json;

namespace valdaRia.Delivery.Domain.ViewModels.LineMessaging;

/// <summary>
/// The LINE API's answer to a refused push.
/// </summary>
public class SendLineMessageErrorResponse : SendLineMessageResponse
{
    [JsonProperty("message")]
    public string Message { get; set; }
}
