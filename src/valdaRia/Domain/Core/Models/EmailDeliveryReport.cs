namespace valdaRia.Domain.Core.Models
{
    /// <summary>
    /// One email delivery attempt of a document to one address.
    /// </summary>
    public class EmailDeliveryReport
    {
        public int Id { get; set; }
        public string EtaxNo { get; set; }
        public string DocumentNo { get; set; }
        public string Email { get; set; }
        public string JobOrderNo { get; set; }
        public int? ResendRequestId { get; set; }
        public string Status { get; set; }
        public string RejectReason { get; set; }
        public DateTime DateSent { get; set; }
    }
}
