/*
 * Declares one async check that takes a company code and a creation date and returns a bool.
 */
using System;
using System.Threading.Tasks;

namespace valdaRia.Delivery.Domain.Interfaces.Docsign
{
    public interface ICertificateService
    {
        Task<bool> IsNeedReSignAsync(string companyCode, DateTime dateCreated);
    }
}
