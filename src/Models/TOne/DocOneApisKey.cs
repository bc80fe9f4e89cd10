/*
 * Data model linking a DocOne API key to a customer code and API number, with two optional private
 * keys and a processing-count flag.
 */
namespace valdaRia.Delivery.Domain.Models.TOne;

public class DocOneApisKey
{
    public int ApiId { get; set; }
    public string ApiKey { get; set; } = null!;
    public string? CustomerCode { get; set; }
    public int ApiNo { get; set; }
    public string? PrivateKey1 { get; set; }
    public string? PrivateKey2 { get; set; }
    public bool IsCountProcessing { get; set; }
}
