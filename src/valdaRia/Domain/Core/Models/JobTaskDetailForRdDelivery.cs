namespace valdaRia.Domain.Core.Models
{
    /// <summary>
    /// The keys of a document waiting for the RD transfer.
    /// </summary>
    public class JobTaskDetailForRdDelivery
    {
        public string EtaxNo { get; set; }
        public string DocumentNo { get; set; }
        public string SellerTaxNo { get; set; }
        public string ConversationId { get; set; }
    }
}
