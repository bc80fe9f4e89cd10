/*
 * Delivery report returned by the SMS service. The JSON key status_detail maps to StatusDetail,
 * and the other fields bind by their own names.
 */
using Newtonsoft.Json;

namespace valdaRia.Delivery.Domain.Models.SmsMkt;

public class SmsMktGetDeliveryReportResponse
{
    public SmsMktDeliveryStatus Status { get; set; }
    
    [JsonProperty("status_detail")]
    public string StatusDetail { get; set; } = null!;
    
    public string Phone { get; set; } = null!;
    
    public int Credit { get; set; }
}
