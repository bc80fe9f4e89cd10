/*
 * Generic base for the entity repositories, holding the shared context and that context's set for
 * one entity type.
 */
using Microsoft.EntityFrameworkCore;
using valdaRia.Domain.Core.Interfaces;
using valdaRia.Domain.Core.Models;

namespace valdaRia.Core.Data.Repository
{
    /// <summary>
    /// Base of the repositories over ValdaRiaDbContext; entities come back tracked.
    /// </summary>
    public class Repository<TEntity> : IRepository<TEntity> where TEntity : class
    {
        protected readonly ValdaRiaDbContext Db;
        protected readonly DbSet<TEntity> DbSet;

        public Repository(ValdaRiaDbContext context)
        {
            Db = context;
            DbSet = Db.Set<TEntity>();
        }

        /// <summary>
        /// Add and Update only stage changes on the context. Nothing is written until
        /// SaveChangesAsync or another save on the same context runs.
        /// </summary>
        public virtual void Add(TEntity entity) => DbSet.Add(entity);

        public virtual void Update(TEntity entity) => DbSet.Update(entity);

        /// <summary>
        /// Returns the set as a query, so callers' filters run in the database.
        /// </summary>
        public virtual IQueryable<TEntity> GetAll() => DbSet;

        public Task<int> SaveChangesAsync() => Db.SaveChangesAsync();
    }
}
