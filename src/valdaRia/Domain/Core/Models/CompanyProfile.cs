/*
 * Company profile row; IsUseCustomTemplate may be left unset as null.
 */
namespace valdaRia.Domain.Core.Models
{
    public class CompanyProfile
    {
        public int Id { get; set; }
        public string CompanyCode { get; set; }
        public bool? IsUseCustomTemplate { get; set; }
    }
}
