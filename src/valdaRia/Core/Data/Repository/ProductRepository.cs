/*
 * Looks up the products of a company, or one product by company, product code and template number.
 */
using Microsoft.EntityFrameworkCore;
using valdaRia.Core.Domain.Interfaces;
using valdaRia.Domain.Core.Models;

namespace valdaRia.Core.Data.Repository
{
    public class ProductRepository(ValdaRiaDbContext context) : Repository<Product>(context), IProductRepository
    {
        public Task<Product> GetCompanyProductByKey(string companyCode, string productCode, string templateNo) =>
            DbSet.FirstOrDefaultAsync(x => x.CompanyCode == companyCode && x.ProductCode == productCode && x.TemplateNo == templateNo);

        /// <summary>
        /// Runs the same lookup as GetCompanyProductByKey but takes the product code first. Both
        /// codes are strings, so swapped arguments still compile.
        /// </summary>
        public Task<Product> GetProductDetailByCompany(string productCode, string companyCode, string templateNo) =>
            GetCompanyProductByKey(companyCode, productCode, templateNo);

        public Task<List<Product>> GetProductByCompany(string companyCode) => DbSet.Where(x => x.CompanyCode == companyCode).ToListAsync();
    }
}
