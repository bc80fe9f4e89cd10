using valdaRia.Core.Domain.Models.Enums;
using valdaRia.Domain.Core.Interfaces;
using valdaRia.Domain.Core.Models;

namespace valdaRia.Core.Domain.Interfaces
{
    public interface IEmailDeliveryReportRepository : IRepository<EmailDeliveryReport>
    {
        /// <summary>
        /// One failed report of each document sent between startDate and jobStartTime, at most batchSize of them.
        /// </summary>
        Task<List<EmailDeliveryReport>> GetEmailDeliveriesToRetryAsync(int batchSize, DateTime startDate, DateTime jobStartTime);

        Task<EmailDeliveryReport> GetReportByETaxNoAndDocumentNo(string eTaxNo, string documentNo);

        Task UpdateEmailStatusReport(string eTaxNo, string documentNo, DeliveryStatus status);
    }
}
