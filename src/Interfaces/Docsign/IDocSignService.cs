/*
 * Declares an async lookup of certificate view models, filtered by a keyword and an array of
 * status ids.
 */
using valdaRia.Delivery.Domain.ViewModels.DocSign;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace valdaRia.Delivery.Domain.Interfaces.Docsign
{
    public interface IDocSignService
    {
        Task<List<CertificateViewModel>> GetCertificate(string keyword, int[] statusIds);
    }
}
