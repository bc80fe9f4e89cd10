/*
 * Lists every CompanyProfile row with the given company code through the base repository's DbSet;
 * an unknown code gives an empty list.
 */
using Microsoft.EntityFrameworkCore;
using valdaRia.Core.Domain.Interfaces;
using valdaRia.Domain.Core.Models;

namespace valdaRia.Core.Data.Repository
{
    public class CompanyProfileRepository(ValdaRiaDbContext context) : Repository<CompanyProfile>(context), ICompanyProfileRepository
    {
        public Task<List<CompanyProfile>> GetByCompanyCode(string companyCode) => DbSet.Where(x => x.CompanyCode == companyCode).ToListAsync();
    }
}
