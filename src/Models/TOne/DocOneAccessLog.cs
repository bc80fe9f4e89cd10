/*
 * Data model for one DocOne access log row: the API key, IP address and method used and the time
 * of access, with an optional reference, parameters, remark and username.
 */
namespace valdaRia.Delivery.Domain.Models.TOne;

public class DocOneAccessLog
{
    public string ApiKey { get; set; } = null!;
    public DateTime DateAccessed { get; set; }
    public string IpAddress { get; set; } = null!;
    public string Method { get; set; } = null!;
    public string? Ref { get; set; }
    public string? Parameters { get; set; }
    public string? Remark { get; set; }
    public string? Username { get; set; }
}
