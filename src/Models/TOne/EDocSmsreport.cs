/*
 * Data model for one SMS delivery of a document. It records the target number, the transaction id,
 * the outcome and result text with their time, who sent it and whether automatically, the credit
 * used and the message content.
 */
namespace valdaRia.Delivery.Domain.Models.TOne;

public class EDocSmsreport
{
    public string JobOrderNo { get; set; } = null!;
    public string AccountNo { get; set; } = null!;
    public string DocumentNo { get; set; } = null!;
    public DateTime DateSent { get; set; }
    public string TelNo { get; set; } = null!;
    /// <summary>
    /// TransactionId, IsSuccess and Result are nullable, so a row can be held before the SMS
    /// service reports back.
    /// </summary>
    public string? TransactionId { get; set; }
    public bool? IsSuccess { get; set; }
    public string? Result { get; set; }
    public DateTime? DateResult { get; set; }
    public bool? IsSentByAuto { get; set; }
    public string? SentBy { get; set; }
    public int Credit { get; set; }
    public string? SmsContent { get; set; }
}
