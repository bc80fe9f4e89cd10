namespace valdaRia.Domain.Core.Models
{
    /// <summary>
    /// A buyer's request to receive documents again; Custom holds the request's JSON values.
    /// </summary>
    public class ResendRequest
    {
        public int Id { get; set; }
        public string CompanyCode { get; set; }
        public string RefNo { get; set; }
        public string Custom { get; set; }
        public string DeliveryInfo { get; set; }
        public string Password { get; set; }
        public DateTime DateCreated { get; set; }
        public DateTime? DateCompleted { get; set; }
    }
}
