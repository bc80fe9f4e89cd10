/*
 * Data model for a request to resend one document by email, keyed by job order, account and
 * document numbers. It holds the target address, the requester, the request and send times, the
 * mail server id, and a navigation to the matching EDocTaskDetail.
 */
namespace valdaRia.Delivery.Domain.Models.TOne;

public class EDocResendRequest
{
    public int RequestId { get; set; }
    public string JobOrderNo { get; set; } = null!;
    public string AccountNo { get; set; } = null!;
    public string DocumentNo { get; set; } = null!;
    public string? EmailAddress { get; set; }
    /// <summary>
    /// IsSent and DateSent are nullable, so a request can exist before it is sent.
    /// </summary>
    public bool? IsSent { get; set; }
    public string RequestBy { get; set; } = null!;
    public string? RequestByUsername { get; set; }
    public DateTime DateRequested { get; set; }
    public DateTime? DateSent { get; set; }
    public int MailServerId { get; set; }
    public virtual EDocTaskDetail? EDocTaskDetail { get; set; }
}
