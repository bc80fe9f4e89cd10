/*
 * Data model for a customer's SMS sender name request. It records who requested it and when, a
 * status id, modification audit fields and a nullable active flag.
 */
namespace valdaRia.Delivery.Domain.Models.TOne;

public class SmsSender
{
    public int SenderId { get; set; }
    public string CustomerCode { get; set; } = null!;
    public string SenderName { get; set; } = null!;
    public DateTime DateRequested { get; set; }
    public string RequestedByUser { get; set; } = null!;
    public int StatusId { get; set; }
    public DateTime? DateModified { get; set; }
    public string? ModifiedByUser { get; set; }
    public bool? IsActive { get; set; }
}
