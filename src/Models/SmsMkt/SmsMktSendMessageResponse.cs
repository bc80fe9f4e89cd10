/*
 * Reply to a send-message call: counts of blacklisted and duplicate numbers, the total number of
 * phones and the credit used, plus the message language and the transaction id.
 */
using Newtonsoft.Json;

namespace valdaRia.Delivery.Domain.Models.SmsMkt;

public class SmsMktSendMessageResponse
{
    public int Blacklist { get; set; }
    public int Duplicate { get; set; }
    public string Language { get; set; }
    public int SumPhone { get; set; }
    [JsonProperty("transaction_id")]
    public string TransactionId { get; set; }
    public int UsedCredit { get; set; }
}
