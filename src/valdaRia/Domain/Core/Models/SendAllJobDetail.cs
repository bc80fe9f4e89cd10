namespace valdaRia.Domain.Core.Models
{
    /// <summary>
    /// The company and the date range whose failed deliveries are queued again.
    /// </summary>
    public class SendAllJobDetail
    {
        public string CompanyCode { get; set; }
        public DateTime DateStart { get; set; }
        public DateTime DateEnd { get; set; }
    }
}
