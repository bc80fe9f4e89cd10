/*
 * Declares the lookup of all profiles of a company by its code.
 */
using valdaRia.Domain.Core.Models;

namespace valdaRia.Core.Domain.Interfaces
{
    public interface ICompanyProfileRepository
    {
        Task<List<CompanyProfile>> GetByCompanyCode(string companyCode);
    }
}
