/*
 * User authorization repository: the generic operations, all authorizations of one user id, and
 * adding several at once.
 */
using valdaRia.Domain.Core.Interfaces;
using valdaRia.Domain.Core.Models;

namespace valdaRia.Core.Domain.Interfaces
{
    public interface IUserAuthorizationRepository : IRepository<UserAuthorization>
    {
        Task<List<UserAuthorization>> GetByUserId(string userId);

        void AddRange(IEnumerable<UserAuthorization> userAuthorizations);
    }
}
