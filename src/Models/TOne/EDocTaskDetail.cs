/*
 * Data model for one document within an eDoc job, keyed by job order, account and document
 * numbers. It holds the account name, two email addresses, a phone number, file and password,
 * delivery and status fields, result codes, trade and office ids, a resend count and engagement
 * counters. The constructor starts EDocResendRequests and EDocTaskDetailOptions as empty HashSets,
 * so new instances begin with usable collections. JobOrderNoNavigation points back to the parent
 * EDocTask.
 */
namespace valdaRia.Delivery.Domain.Models.TOne;

public class EDocTaskDetail
{
    public EDocTaskDetail()
    {
        EDocResendRequests = new HashSet<EDocResendRequest>();
        EDocTaskDetailOptions = new HashSet<EDocTaskDetailOption>();
    }

    /// <summary>
    /// EDocResendRequest and EDocTaskDetailOption carry these same three key fields, which match
    /// their rows to this one.
    /// </summary>
    public string JobOrderNo { get; set; } = null!;
    public string AccountNo { get; set; } = null!;
    public string DocumentNo { get; set; } = null!;
    public string AccountName { get; set; } = null!;
    public string? EmailAddress1 { get; set; }
    public string? EmailAddress2 { get; set; }
    public int EmailQty { get; set; }
    public string? TelephoneNumber { get; set; }
    public int? PrintDeliveryTypeId { get; set; }
    public string? FileName { get; set; }
    public string? Password { get; set; }
    public int StatusId { get; set; }
    public bool? IseDocSuccess { get; set; }
    public DateTime? DateLastSent { get; set; }
    public bool IsCompleted { get; set; }
    public DateTime? DateCompleted { get; set; }
    public string? CompletedBy { get; set; }
    public string? CompletedbyUsername { get; set; }
    public string? Dsncode { get; set; }
    public string? ResultSummary { get; set; }
    public bool IsRerun { get; set; }
    public DateTime? DateTraded { get; set; }
    public string? BrokeId { get; set; }
    public string? BranchId { get; set; }
    public string? MarketingId { get; set; }
    /// <summary>
    /// ResendCount is a non-nullable int, so it starts at zero on a new instance.
    /// </summary>
    public int ResendCount { get; set; }
    public string? DeptCode { get; set; }
    public string? DeptName { get; set; }
    public int? TemplateId { get; set; }
    public int? SendTypeId { get; set; }
    /// <summary>
    /// OpenQty and ClickQty are nullable, so a document with no recorded engagement holds null
    /// rather than zero.
    /// </summary>
    public int? OpenQty { get; set; }
    public int? ClickQty { get; set; }

    public virtual EDocTask? JobOrderNoNavigation { get; set; } = null!;
    public virtual ICollection<EDocResendRequest> EDocResendRequests { get; set; }
    public virtual ICollection<EDocTaskDetailOption> EDocTaskDetailOptions { get; set; }
}
