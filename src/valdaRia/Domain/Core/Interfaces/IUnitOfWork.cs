/*
 * Commits pending work and answers true or false; CommandHandler.Commit calls it.
 */
namespace valdaRia.Domain.Core.Interfaces
{
    public interface IUnitOfWork
    {
        Task<bool> Commit();
    }
}
