/*
 * Response types for a LINE send: an empty abstract base, and a success subtype listing a detail
 * for each sent message.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace valdaRia.Delivery.Domain.ViewModels.LineMessaging;

public class SendLineMessageSuccessResponse : SendLineMessageResponse
{
    [JsonProperty("sentMessages")]
    public List<LineMessageSuccessDetailModel> SentMessages { get; set; }
}

public abstract class SendLineMessageResponse
{
}
