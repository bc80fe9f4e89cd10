using System.Security.Cryptography;
using valdaRia.Core.Domain.Interfaces;
using valdaRia.Domain.Core.Models;

namespace valdaRia.Core.Data.Repository
{
    public class TransferRepository(ValdaRiaDbContext context) : ITransferRepository
    {
        /// <summary>
        /// The profile code of the seller's accepted, active registration (matched on the first 13
        /// characters of the tax number), then the time and a random part.
        /// </summary>
        public string GenerateConversationId(string sellerTaxNo)
        {
            var taxId = sellerTaxNo.Length > 13 ? sellerTaxNo[..13] : sellerTaxNo;
            var profileCode = context.TraderRegistrations
                .Where(x => x.TaxId == taxId && x.IsAccepted == true && x.IsActive == true)
                .Select(x => x.ProfileCode)
                .FirstOrDefault();
            return $"{profileCode}{DateTime.UtcNow:yyMMddHHmmssfff}{RandomNumberGenerator.GetInt32(10000):D4}";
        }
    }
}
