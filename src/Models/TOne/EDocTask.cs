/*
 * Data model for an eDoc job order. It covers the template, customer and product; the task type,
 * status and password type ids; quantity counters; eTax and completion state; rerun data; and the
 * mail server and attachment ids. EDocTaskDetails holds the per-document rows, and the constructor
 * starts it as an empty HashSet so a new task can take details without a null check.
 */
namespace valdaRia.Delivery.Domain.Models.TOne;

public class EDocTask
{
    public EDocTask()
    {
        EDocTaskDetails = new HashSet<EDocTaskDetail>();
    }

    public string JobOrderNo { get; set; } = null!;
    public DateTime? Cycle { get; set; }
    public int TemplateId { get; set; }
    public string CustomerCode { get; set; } = null!;
    public string ProductCode { get; set; } = null!;
    public bool IseTax { get; set; }
    public int TaskTypeId { get; set; }
    public int StatusId { get; set; }
    public int PasswordTypeId { get; set; }
    /// <summary>
    /// TotalQty, TotalEmailQty, SuccessQty and FailQty are nullable, so code that adds or compares
    /// them must handle null. RerunQty is a plain int that starts at zero.
    /// </summary>
    public int? TotalQty { get; set; }
    public int? TotalEmailQty { get; set; }
    public int? SuccessQty { get; set; }
    public int? FailQty { get; set; }
    public int RerunQty { get; set; }
    public DateTime DateCreated { get; set; }
    public string CreatedBy { get; set; } = null!;
    public string CreatedByUsername { get; set; } = null!;
    public bool? IseTaxSuccess { get; set; }
    public DateTime? DateeTaxCompleted { get; set; }
    public DateTime? DateSent { get; set; }
    public bool IsCompleted { get; set; }
    public DateTime? DateCompleted { get; set; }
    public string? CompletedBy { get; set; }
    public string? CompletedByUsername { get; set; }
    public bool IsRerun { get; set; }
    public DateTime? DateRerun { get; set; }
    public int? MailServerId { get; set; }
    public string? TaskName { get; set; }
    public int? AttachmentId { get; set; }
    public string? JobRerun { get; set; }
    public int? TotalClickQty { get; set; }
    public int? TotalOpenQty { get; set; }

    public virtual ICollection<EDocTaskDetail> EDocTaskDetails { get; set; }
}
