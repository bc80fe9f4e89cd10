/*
 * Declares the JobTaskDetail lookups and the email status update, on top of the generic repository
 * members.
 */
using valdaRia.Core.Domain.Models.Enums;
using valdaRia.Domain.Core.Interfaces;
using valdaRia.Domain.Core.Models;

namespace valdaRia.Core.Domain.Interfaces
{
    public interface IJobTaskDetailRepository : IRepository<JobTaskDetail>
    {
        /// <summary>
        /// JobTaskDetailRepository returns null when no detail has both numbers.
        /// </summary>
        Task<JobTaskDetail> GetByKey(string eTaxNo, string documentNo);

        Task<List<JobTaskDetail>> GetForSendEmailByTaskNo(string eTaxNo);

        Task<List<JobTaskDetail>> GetForSendSmsByTaskNo(string eTaxNo);

        Task<List<JobTaskDetail>> GetJobEmailFailByCompanyCodeAndDate(string companyCode, DateTime dateStart, DateTime dateEnd);

        Task<List<JobTaskDetail>> GetJobSmsFailByCompanyCodeAndDate(string companyCode, DateTime dateStart, DateTime dateEnd);

        /// <summary>
        /// JobTaskDetailRepository saves the change at once and does nothing for a missing row.
        /// </summary>
        Task UpdateEmailStatusReport(string eTaxNo, string documentNo, DeliveryStatus status);
    }
}
