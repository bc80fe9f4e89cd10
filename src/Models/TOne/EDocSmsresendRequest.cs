/*
 * Data model for a request to resend one document by SMS, keyed by job order, account and document
 * numbers. It holds the optional phone number and content, the requester, the request time, and a
 * nullable sent flag with its send time.
 */
namespace valdaRia.Delivery.Domain.Models.TOne;

public class EDocSmsresendRequest
{
    public int RequestId { get; set; }
    public string JobOrderNo { get; set; } = null!;
    public string AccountNo { get; set; } = null!;
    public string DocumentNo { get; set; } = null!;
    public string? TelNo { get; set; }
    public bool? IsSent { get; set; }
    public string RequestBy { get; set; } = null!;
    public string? RequestByUsername { get; set; }
    public DateTime DateRequested { get; set; }
    public DateTime? DateSent { get; set; }
    public string? Smscontent { get; set; }
}
