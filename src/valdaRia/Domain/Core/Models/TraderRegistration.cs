namespace valdaRia.Domain.Core.Models
{
    /// <summary>
    /// A seller's registration with the RD; its ProfileCode starts every conversation id.
    /// </summary>
    public class TraderRegistration
    {
        public int Id { get; set; }
        public string TaxId { get; set; }
        public string ProfileCode { get; set; }
        public bool? IsAccepted { get; set; }
        public bool? IsActive { get; set; }
    }
}
