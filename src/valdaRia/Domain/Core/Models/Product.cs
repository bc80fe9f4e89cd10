using valdaRia.Domain.Core.Enums;

namespace valdaRia.Domain.Core.Models
{
    /// <summary>
    /// A company's product (document template) and its delivery settings.
    /// </summary>
    public class Product
    {
        public string CompanyCode { get; set; }
        public string ProductCode { get; set; }
        public string TemplateNo { get; set; }
        public string ProductName { get; set; }
        public string BasePath { get; set; }
        public string PdfNameFormat { get; set; }
        public string SubDomain { get; set; }
        public int? EmailTemplateId { get; set; }
        public int? SmstemplateId { get; set; }
        public int? SmsSenderId { get; set; }
        public CustomDeliverySettings CustomDeliverySetting { get; set; }
        public string ExternalSftphost { get; set; }
        public int? ExternalSftpport { get; set; }
        public string ExternalSftpusername { get; set; }
        public string ExternalSftppassword { get; set; }
    }
}
