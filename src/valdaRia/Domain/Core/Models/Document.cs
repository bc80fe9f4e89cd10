namespace valdaRia.Domain.Core.Models
{
    /// <summary>
    /// A document type; EbXmlSymbol is its code at the RD gateway, empty when the RD takes none.
    /// </summary>
    public class Document
    {
        public string DocumentType { get; set; }
        public string DocumentCode { get; set; }
        public string DocumentNameTh { get; set; }
        public string DocumentNameEn { get; set; }
        public string EbXmlSymbol { get; set; }
    }
}
