/*
 * A gateway endpoint tied to one seller tax number.
 */
namespace valdaRia.Domain.Core.Models
{
    public class CpaSetting
    {
        public int Id { get; set; }
        public string SellerTaxNo { get; set; }
        public string GatewayEndpoint { get; set; }
    }
}
