/*
 * Reads all authorization rows of a user, and stages several new rows at once.
 */
using Microsoft.EntityFrameworkCore;
using valdaRia.Core.Domain.Interfaces;
using valdaRia.Domain.Core.Models;

namespace valdaRia.Core.Data.Repository
{
    public class UserAuthorizationRepository(ValdaRiaDbContext context) : Repository<UserAuthorization>(context), IUserAuthorizationRepository
    {
        public Task<List<UserAuthorization>> GetByUserId(string userId) => DbSet.Where(x => x.UserId == userId).ToListAsync();

        /// <summary>
        /// Only marks the rows as added; they are written on the next save of the context.
        /// </summary>
        public void AddRange(IEnumerable<UserAuthorization> userAuthorizations) => DbSet.AddRange(userAuthorizations);
    }
}
