namespace valdaRia.Domain.Core.Models
{
    public class TemplateToken
    {
        public string Token { get; set; }
        public string CompanyCode { get; set; }
    }
}
