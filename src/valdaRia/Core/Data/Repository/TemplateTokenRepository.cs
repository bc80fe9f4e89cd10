/*
 * Finds a template token by the token string itself, which serves as its key; returns null when
 * absent.
 */
using valdaRia.Core.Domain.Interfaces;
using valdaRia.Domain.Core.Models;

namespace valdaRia.Core.Data.Repository
{
    public class TemplateTokenRepository(ValdaRiaDbContext context) : Repository<TemplateToken>(context), ITemplateTokenRepository
    {
        public async Task<TemplateToken> GetByToken(string token) => await DbSet.FindAsync(token);
    }
}
