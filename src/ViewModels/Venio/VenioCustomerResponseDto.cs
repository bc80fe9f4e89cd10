/*
 * Customer record from the Venio service. It holds a numeric id with the name, code and second
 * name, and integer state, type, status and lead status codes. It also carries the tax number and
 * branch code, phone, mobile and email, and lists of aliases, tags, interests and owners with a
 * primary owner. Custom fields are untyped.
 */
using System.Text.Json.Serialization;
using Newtonsoft.Json;

namespace valdaRia.Delivery.Domain.ViewModels.Venio
{
    public class VenioCustomerResponseDto
    {
        public int CustomerId { get; set; }
        public string CustomerName { get; set; }
        public string CustomerCode { get; set; }
        public int CustomerState { get; set; }
        public int CustomerType { get; set; }
        public int CustomerStatus { get; set; }
        public int LeadStatus { get; set; }
        public string CustomerPicture { get; set; }
        public string Customer2ndName { get; set; }
        public List<string> CustomerAliases { get; set; }
        public string CustomerTaxNo { get; set; }
        public string BranchCode { get; set; }
        public string CustomerPhone { get; set; }
        public string CustomerMobile { get; set; }
        public string CustomerEmail { get; set; }
        public List<string> CustomerTags { get; set; }
        public string SourceName { get; set; }
        public string CustomerGroupName { get; set; }
        public List<string> InterestsName { get; set; }
        public string ClassificationName { get; set; }
        /// <summary>
        /// Elements are plain objects, so the shape of each custom field is not fixed here.
        /// </summary>
        public List<object> CustomFields { get; set; }
        public string CustomerNote { get; set; }
        /// <summary>
        /// Owners is a list of strings, while PrimaryOwner is a single string.
        /// </summary>
        public List<string> Owners { get; set; }
        public string PrimaryOwner { get; set; }
    }
}
