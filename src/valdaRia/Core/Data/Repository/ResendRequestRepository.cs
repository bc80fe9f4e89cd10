/*
 * Finds a resend request by its integer key through the base repository, returning null when
 * absent.
 */
using valdaRia.Core.Domain.Interfaces;
using valdaRia.Domain.Core.Models;

namespace valdaRia.Core.Data.Repository
{
    public class ResendRequestRepository(ValdaRiaDbContext context) : Repository<ResendRequest>(context), IResendRequestRepository
    {
        public async Task<ResendRequest> GetByIdAsync(int id) => await DbSet.FindAsync(id);
    }
}
