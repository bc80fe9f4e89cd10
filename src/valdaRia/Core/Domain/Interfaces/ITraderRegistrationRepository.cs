/*
 * Trader registration repository with only the generic IRepository operations.
 */
using valdaRia.Domain.Core.Interfaces;
using valdaRia.Domain.Core.Models;

namespace valdaRia.Core.Domain.Interfaces
{
    public interface ITraderRegistrationRepository : IRepository<TraderRegistration>
    {
    }
}
