/*
 * Declares synchronous and asynchronous lookups of a job task by its eTax number.
 */
using valdaRia.Domain.Core.Models;

namespace valdaRia.Core.Domain.Interfaces
{
    public interface IJobTaskRepository
    {
        JobTask GetById(string eTaxNo);

        Task<JobTask> GetByIdAsync(string eTaxNo);
    }
}
