/*
 * Declares the lookup of a single company by its code.
 */
using valdaRia.Domain.Core.Models;

namespace valdaRia.Core.Domain.Interfaces
{
    public interface ICompanyRepository
    {
        Task<Company> GetByCompanyCode(string companyCode);
    }
}
