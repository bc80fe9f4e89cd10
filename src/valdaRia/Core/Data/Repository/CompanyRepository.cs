/*
 * Finds the Company with a company code through the base repository's DbSet. The result is null
 * when there is none; with duplicates, which one comes back is not fixed.
 */
using Microsoft.EntityFrameworkCore;
using valdaRia.Core.Domain.Interfaces;
using valdaRia.Domain.Core.Models;

namespace valdaRia.Core.Data.Repository
{
    public class CompanyRepository(ValdaRiaDbContext context) : Repository<Company>(context), ICompanyRepository
    {
        public Task<Company> GetByCompanyCode(string companyCode) => DbSet.FirstOrDefaultAsync(x => x.CompanyCode == companyCode);
    }
}
