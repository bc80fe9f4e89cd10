/*
 * Finds a job task request by its Guid key, returning null when none exists.
 */
using valdaRia.Core.Domain.Interfaces;
using valdaRia.Domain.Core.Models;

namespace valdaRia.Core.Data.Repository
{
    public class JobTaskRequestsRepository(ValdaRiaDbContext context) : Repository<JobTaskRequest>(context), IJobTaskRequestsRepository
    {
        public async Task<JobTaskRequest> GetJobRequestByKey(Guid id) => await DbSet.FindAsync(id);
    }
}
