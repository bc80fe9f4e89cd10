/*
 * Resend request repository: the generic repository operations plus lookup by integer id.
 */
using valdaRia.Domain.Core.Interfaces;
using valdaRia.Domain.Core.Models;

namespace valdaRia.Core.Domain.Interfaces
{
    public interface IResendRequestRepository : IRepository<ResendRequest>
    {
        Task<ResendRequest> GetByIdAsync(int id);
    }
}
