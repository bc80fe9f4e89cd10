/*
 * Request body for the send-message endpoint path: message text, phone and sender, serialized
 * under lower-case JSON keys. Each value starts null until it is set.
 */
using Newtonsoft.Json;

namespace valdaRia.Delivery.Domain.Models.SmsMkt;

public class SmsMktSendMessage
{
    public const string SendMessageEndpoint = "api/send-message";
    
    [JsonProperty("message")]
    public string Message { get; set; } = null!;
    
    [JsonProperty("phone")]
    public string Phone { get; set; } = null!;
    
    [JsonProperty("sender")]
    public string Sender { get; set; } = null!;
}
