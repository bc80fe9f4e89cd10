using Microsoft.EntityFrameworkCore;
using valdaRia.Delivery.Domain.Interfaces.Docsign;
using valdaRia.Domain.Core.Models;

namespace valdaRia.Delivery.Domain.Services;

/// <summary>
/// The companies' signing certificates (CustomerCode is the company code).
/// </summary>
public class CertificateService(ValdaRiaDbContext db) : ICertificateService
{
    /// <summary>
    /// True when a certificate of the company became valid after the document was created.
    /// </summary>
    public Task<bool> IsNeedReSignAsync(string companyCode, DateTime dateCreated) =>
        db.Certificates.AnyAsync(x => x.CustomerCode == companyCode && x.DateValidFrom > dateCreated);
}
