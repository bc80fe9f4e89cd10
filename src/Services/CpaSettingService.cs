/*
 * Reads the CpaSetting of a seller tax number without change tracking and gives null when there is
 * none; the lookup by profile code throws NotSupportedException.
 */
using Microsoft.EntityFrameworkCore;
using valdaRia.Delivery.Domain.Interfaces;
using valdaRia.Domain.Core.Models;

namespace valdaRia.Delivery.Domain.Services;

public class CpaSettingService(ValdaRiaDbContext db) : ICpaSettingService
{
    public Task<CpaSetting> GetCpaSettingAsync(string sellerTaxNo) =>
        db.CpaSettings.AsNoTracking().FirstOrDefaultAsync(x => x.SellerTaxNo == sellerTaxNo);

    public Task<CpaSetting> GetCpaSettingForProfileCodeAsync(string profileCode) => throw new NotSupportedException();
}
