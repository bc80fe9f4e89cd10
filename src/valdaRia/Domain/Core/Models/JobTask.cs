namespace valdaRia.Domain.Core.Models
{
    /// <summary>
    /// One eTax task: a batch of documents of one company, product and template.
    /// </summary>
    public class JobTask
    {
        public string EtaxNo { get; set; }
        public string CompanyCode { get; set; }
        public string CompanyProfileCode { get; set; }
        public string ProductCode { get; set; }
        public string TemplateNo { get; set; }
        public string JobOrderNo { get; set; }
        public int CountFile { get; set; }
        public string DataFileName { get; set; }
        public DateTime DateCreated { get; set; }
    }
}
