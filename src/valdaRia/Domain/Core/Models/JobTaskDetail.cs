/*
 * Entity row for one document, which the shown services look up by EtaxNo and DocumentNo.
 * JobTaskDetailService writes EmailStatus and RdstatusId, and JobTaskService increments
 * RegenerateCount. DeliveryService selects rows by StatusId, RdstatusId, DocumentType and
 * DateAutoSendRd.
 */
using valdaRia.Domain.Core.Enums;

namespace valdaRia.Domain.Core.Models
{
    /// <summary>
    /// One document of a task, with its buyer, delivery addresses, files and RD status.
    /// </summary>
    public class JobTaskDetail
    {
        public string EtaxNo { get; set; }
        public string DocumentNo { get; set; }
        public string CompanyCode { get; set; }
        public string ProductCode { get; set; }
        public string TemplateNo { get; set; }
        public string DocumentType { get; set; }
        public string RefDocumentNo { get; set; }
        public string SellerTaxNo { get; set; }
        public string BuyerTaxNo { get; set; }
        public string BuyerNo { get; set; }
        public string BuyerName { get; set; }
        /// <summary>
        /// EmailAddress1 and EmailAddress2 may each hold comma-separated addresses;
        /// SendDocumentToBuyer merges them and removes duplicates.
        /// </summary>
        public string EmailAddress1 { get; set; }
        public string EmailAddress2 { get; set; }
        public string SmstelNo { get; set; }
        public string ConversationId { get; set; }
        public string Pdfpath { get; set; }
        public string Pdfpassword { get; set; }
        public int? PdfDocOneFileId { get; set; }
        public string Xmlpath { get; set; }
        public string Custom { get; set; }
        /// <summary>
        /// 1, meaning a successful template mapping, is the value DeliveryService requires.
        /// </summary>
        public int StatusId { get; set; }
        /// <summary>
        /// Null means no RD status yet, which DeliveryService requires; set values come from
        /// TransferRdStatus.
        /// </summary>
        public int? RdstatusId { get; set; }
        public int? RegenerateCount { get; set; }
        /// <summary>
        /// Holds "SUCCESS" or "FAIL", as written by SendDocumentToBuyer.
        /// </summary>
        public string EmailStatus { get; set; }
        public string SmsStatus { get; set; }
        /// <summary>
        /// Holds the int value of a DocumentDeliveryMethods member, set through SetDeliveryMethod.
        /// </summary>
        public int? DeliveryMethod { get; set; }
        public DateTime DateDocument { get; set; }
        public DateTime DateCreated { get; set; }
        /// <summary>
        /// Must be null for DeliveryService to select the row.
        /// </summary>
        public DateTime? DateAutoSendRd { get; set; }

        public void SetDeliveryMethod(DocumentDeliveryMethods deliveryMethod)
        {
            DeliveryMethod = (int)deliveryMethod;
        }
    }
}
