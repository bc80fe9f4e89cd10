/*
 * Data model for one email delivery of a document, keyed by job order, account and document
 * numbers. It records when and to which address the document was sent, the mail ids, the outcome
 * with its DSN code and summaries, the sender, whether sending was automatic, and verification
 * state.
 */
namespace valdaRia.Delivery.Domain.Models.TOne;

public class EDocDeliveryReport
{
    public string JobOrderNo { get; set; } = null!;
    public string AccountNo { get; set; } = null!;
    public string DocumentNo { get; set; } = null!;
    public DateTime DateSent { get; set; }
    public string EmailAddress { get; set; } = null!;
    public int? SqlmailId { get; set; }
    public long? MailId { get; set; }
    /// <summary>
    /// IsSuccess and DateResult are nullable, so a row can exist before any result is recorded.
    /// </summary>
    public bool? IsSuccess { get; set; }
    public string SentBy { get; set; } = null!;
    public string? SentByUsername { get; set; }
    public DateTime? DateResult { get; set; }
    public string? Dsncode { get; set; }
    public string? ResultSummary { get; set; }
    public string? ResultDetail { get; set; }
    public bool IsSentByAuto { get; set; }
    public bool IsVerified { get; set; }
    public DateTime? DateVerified { get; set; }
}
