/*
 * Per-company Thai and English names for one document type.
 */
namespace valdaRia.Domain.Core.Models
{
    public class CompanyDocumentMapping
    {
        public int Id { get; set; }
        public string CompanyCode { get; set; }
        public string DocumentType { get; set; }
        public string DocumentNameTh { get; set; }
        public string DocumentNameEn { get; set; }
    }
}
