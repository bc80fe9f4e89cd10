/*
 * Resolves a template token string to its TemplateToken record.
 */
using valdaRia.Domain.Core.Models;

namespace valdaRia.Core.Domain.Interfaces
{
    public interface ITemplateTokenRepository
    {
        Task<TemplateToken> GetByToken(string token);
    }
}
