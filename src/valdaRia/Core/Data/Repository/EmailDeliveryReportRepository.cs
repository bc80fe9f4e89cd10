/*
 * Queries and updates email delivery reports, which are keyed by eTax number and document number.
 */
using Microsoft.EntityFrameworkCore;
using valdaRia.Core.Domain.Interfaces;
using valdaRia.Core.Domain.Models.Enums;
using valdaRia.Domain.Core.Models;

namespace valdaRia.Core.Data.Repository
{
    public class EmailDeliveryReportRepository(ValdaRiaDbContext context) : Repository<EmailDeliveryReport>(context), IEmailDeliveryReportRepository
    {
        public Task<List<EmailDeliveryReport>> GetEmailDeliveriesToRetryAsync(int batchSize, DateTime startDate, DateTime jobStartTime)
        {
            // Status holds the enum name as text. startDate is inclusive and jobStartTime is
            // exclusive.
            var failed = DbSet.Where(x => x.Status == nameof(DeliveryStatus.FAIL) && x.DateSent >= startDate && x.DateSent < jobStartTime);
            // Keeps one failure per document, the one with the lowest Id: failures 5 and 9 for the
            // same document yield only 5. The rest are ordered oldest first, and at most batchSize
            // are returned.
            return failed.Where(x => !failed.Any(y => y.EtaxNo == x.EtaxNo && y.DocumentNo == x.DocumentNo && y.Id < x.Id))
                .OrderBy(x => x.DateSent).Take(batchSize).ToListAsync();
        }

        /// <summary>
        /// Returns the report with the latest DateSent, or null.
        /// </summary>
        public Task<EmailDeliveryReport> GetReportByETaxNoAndDocumentNo(string eTaxNo, string documentNo) =>
            DbSet.Where(x => x.EtaxNo == eTaxNo && x.DocumentNo == documentNo).OrderByDescending(x => x.DateSent).FirstOrDefaultAsync();

        public async Task UpdateEmailStatusReport(string eTaxNo, string documentNo, DeliveryStatus status)
        {
            // Every report of the document gets the status, all saved in one call.
            foreach (var report in await DbSet.Where(x => x.EtaxNo == eTaxNo && x.DocumentNo == documentNo).ToListAsync())
            {
                report.Status = status.ToString();
            }
            await Db.SaveChangesAsync();
        }
    }
}
