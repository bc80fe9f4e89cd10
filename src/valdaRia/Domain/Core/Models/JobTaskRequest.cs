namespace valdaRia.Domain.Core.Models
{
    /// <summary>
    /// A buyer's request for a document through LINE.
    /// </summary>
    public class JobTaskRequest
    {
        public Guid Id { get; set; }
        public string LineUserId { get; set; }
        public string BuyerName { get; set; }
        public int StatusId { get; set; }
        public string ETaxNo { get; set; }
        public string DocumentNo { get; set; }
        public Uri DocumentUri { get; set; }
    }
}
