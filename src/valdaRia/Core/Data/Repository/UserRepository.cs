/*
 * Finds a user by string id through the base repository, returning null when absent.
 */
using valdaRia.Core.Domain.Interfaces;
using valdaRia.Domain.Core.Models;

namespace valdaRia.Core.Data.Repository
{
    public class UserRepository(ValdaRiaDbContext context) : Repository<User>(context), IUserRepository
    {
        public async Task<User> GetByIdAsync(string userId) => await DbSet.FindAsync(userId);
    }
}
