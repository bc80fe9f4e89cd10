/*
 * Request body for sending LINE messages: the recipient under "to" and the list of messages.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace valdaRia.Delivery.Domain.ViewModels.LineMessaging;

public class SendLineMessageRequest
{
    [JsonProperty("to")]
    public string To { get; set; }

    [JsonProperty("messages")]
    public List<LineMessageModel> Messages { get; set; }
}
