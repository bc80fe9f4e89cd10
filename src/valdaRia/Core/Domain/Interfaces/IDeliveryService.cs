/*
 * Declares the paged queries for documents waiting for the RD transfer within a date range.
 */
using valdaRia.Domain.Core.Models;

namespace valdaRia.Core.Domain.Interfaces
{
    /// <summary>
    /// Finds the documents waiting for the RD transfer.
    /// </summary>
    public interface IDeliveryService
    {
        Task<List<JobTaskDetailForRdDelivery>> GetJobTaskDetailForRdDelivery(string companyCode, string productCode, string templateNo, DateTime dateBegin, DateTime dateEnd, int batchSize, int skip);

        /// <summary>
        /// Unlike the query above, this one takes no product code or template number.
        /// </summary>
        Task<List<JobTaskDetailForRdDelivery>> GetJobTaskDetailWaitingSendRdCustomAsync(string companyCode, DateTime dateStart, DateTime dateEnd, int batchSize, int skip);
    }
}
