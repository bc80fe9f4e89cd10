/*
 * Delivery details for one EDoc task document: the account with up to two email addresses and a
 * telephone number, the document's number, type and names, its dates, the product and file names,
 * attachment names, a buyer number and an HCustom value.
 */
using valdaRia.Core.Domain.ViewModels;

namespace valdaRia.Delivery.Domain.ViewModels
{
    public class EDocTaskDetailViewModel
    {
        public string? AccountNo { get; set; }
        public string? DocumentNo { get; set; }
        public string? AccountName { get; set; }
        public string? EmailAddress1 { get; set; }
        public string? EmailAddress2 { get; set; }
        public string? TelephoneNumber { get; set; }
        public string? FileName { get; set; }
        public string? ProductName { get; set; }
        public string? DocumentType { get; set; }
        public string? DocumentName { get; set; }
        public string? DocumentNameEn { get; set; }
        public DateTime DateDocument { get; set; }
        /// <summary>
        /// The creation date is held as text here, separately from the DateCreated value.
        /// </summary>
        public string? DocumentCreationDate { get; set; }
        public DateTime DateCreated { get; set; }
        public DateTime? DateTraded { get; set; }
        /// <summary>
        /// This list has no initializer, so it stays null until it is assigned.
        /// </summary>
        public List<string> Attachments { get; set; }
        public string? BuyerNo { get; set; }
        public HCustom Custom { get; set; }
    }
}
