/*
 * A named custom field value for one company, with its data type given as text and an active flag.
 */
namespace valdaRia.Domain.Core.Models
{
    public class CompanyCustomOption
    {
        public int Id { get; set; }
        public string CompanyCode { get; set; }
        public string FieldName { get; set; }
        public string DataType { get; set; }
        public string Value { get; set; }
        public bool IsActive { get; set; }
    }
}
