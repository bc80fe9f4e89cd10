/*
 * Looks up job tasks by their eTax number.
 */
using Microsoft.EntityFrameworkCore;
using valdaRia.Core.Domain.Interfaces;
using valdaRia.Domain.Core.Models;

namespace valdaRia.Core.Data.Repository
{
    public class JobTaskRepository(ValdaRiaDbContext context) : Repository<JobTask>(context), IJobTaskRepository
    {
        /// <summary>
        /// Find can return an entity the context already tracks without running a query, while
        /// GetByIdAsync always queries.
        /// </summary>
        public JobTask GetById(string eTaxNo) => DbSet.Find(eTaxNo);

        public Task<JobTask> GetByIdAsync(string eTaxNo) => DbSet.FirstOrDefaultAsync(x => x.EtaxNo == eTaxNo);
    }
}
