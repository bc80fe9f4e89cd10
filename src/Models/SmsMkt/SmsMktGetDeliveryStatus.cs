/*
 * Request body for the delivery-report endpoint, sending the transaction id under the JSON key
 * transaction_id.
 */
using Newtonsoft.Json;

namespace valdaRia.Delivery.Domain.Models.SmsMkt;

public class SmsMktGetDeliveryStatus(string transactionId)
{
    public const string GetDeliveryReportEndpoint = "api/get-delivery-report";

    [JsonProperty("transaction_id")]
    public string TransactionId { get; set; } = transactionId;
}
