/*
 * Data model for one job task per product and cycle. It tracks input and output paths, the input
 * and SmartGen outcomes with their error messages, the linked job order and task, and creation and
 * completion audit fields.
 */
namespace valdaRia.Delivery.Domain.Models.SecuritiesManagement;

public class JobTask
{
    public int JobTaskId { get; set; }
    public string? ProductCode { get; set; }
    public string? ProductName { get; set; }
    public DateTime Cycle { get; set; }
    public string? InputPath { get; set; }
    public string? OutputPath { get; set; }
    /// <summary>
    /// IsInputSuccess is a nullable int, unlike the nullable bool IsSmartGenSuccess, so it is
    /// compared to numbers rather than to true or false.
    /// </summary>
    public int? IsInputSuccess { get; set; }
    public string? ErrorMessageInput { get; set; }
    public string? JobOrderNo { get; set; }
    public string? LinkJob { get; set; }
    public int? TaskId { get; set; }
    public bool? IsSmartGenSuccess { get; set; }
    public string? ErrorMessageSmartGen { get; set; }
    public DateTime DateCreated { get; set; }
    public string? CreatedBy { get; set; }
    public string? CreatedByUser { get; set; }
    public DateTime? DateCompleted { get; set; }
    public string? CompletedBy { get; set; }
    public int? SystemType { get; set; }
}
