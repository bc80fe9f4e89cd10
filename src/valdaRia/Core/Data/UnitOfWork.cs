using valdaRia.Domain.Core.Interfaces;
using valdaRia.Domain.Core.Models;

namespace valdaRia.Core.Data
{
    public class UnitOfWork : IUnitOfWork
    {
        private readonly ValdaRiaDbContext context;

        public UnitOfWork(ValdaRiaDbContext context)
        {
            this.context = context;
        }

        /// <summary>
        /// Saves the scope's changes; true also when there was nothing to save.
        /// </summary>
        public async Task<bool> Commit()
        {
            await context.SaveChangesAsync();
            return true;
        }
    }
}
