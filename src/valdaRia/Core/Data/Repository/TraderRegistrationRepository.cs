/*
 * Gives trader registrations only the add, update, query and save members of the base repository.
 */
using valdaRia.Core.Domain.Interfaces;
using valdaRia.Domain.Core.Models;

namespace valdaRia.Core.Data.Repository
{
    public class TraderRegistrationRepository(ValdaRiaDbContext context) : Repository<TraderRegistration>(context), ITraderRegistrationRepository
    {
    }
}
