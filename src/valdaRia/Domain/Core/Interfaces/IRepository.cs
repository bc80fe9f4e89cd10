/*
 * Generic repository: add, update, a queryable read of all rows, and a save returning an int.
 */
namespace valdaRia.Domain.Core.Interfaces
{
    public interface IRepository<TEntity> where TEntity : class
    {
        void Add(TEntity entity);

        void Update(TEntity entity);

        IQueryable<TEntity> GetAll();

        Task<int> SaveChangesAsync();
    }
}
