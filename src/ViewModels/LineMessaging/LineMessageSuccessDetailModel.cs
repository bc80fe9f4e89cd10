/*
 * Detail for one message in a successful LINE send response: the message id and its quote token.
 */
using Newtonsoft.Json;

namespace valdaRia.Delivery.Domain.ViewModels.LineMessaging;

public class LineMessageSuccessDetailModel
{
    [JsonProperty("id")]
    public string Id { get; set; }

    [JsonProperty("quoteToken")]
    public string QuoteToken { get; set; }
}
