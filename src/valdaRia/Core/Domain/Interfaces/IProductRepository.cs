/*
 * Product lookups by company, product code and template number, or every product of one company.
 */
using valdaRia.Domain.Core.Models;

namespace valdaRia.Core.Domain.Interfaces
{
    public interface IProductRepository
    {
        Task<Product> GetCompanyProductByKey(string companyCode, string productCode, string templateNo);

        /// <summary>
        /// Takes product code first and company code second, the reverse of GetCompanyProductByKey.
        /// </summary>
        Task<Product> GetProductDetailByCompany(string productCode, string companyCode, string templateNo);

        Task<List<Product>> GetProductByCompany(string companyCode);
    }
}
