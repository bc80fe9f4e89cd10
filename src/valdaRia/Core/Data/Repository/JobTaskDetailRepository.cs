/*
 * Reads and updates JobTaskDetail rows, each keyed by an eTax number and a document number,
 * through the base Repository's DbSet. The list queries filter by task, company or creation date.
 * UpdateEmailStatusReport finds a row with GetByKey and saves the new status at once through the
 * shared context, so any other pending change on that context is saved with it.
 */
using Microsoft.EntityFrameworkCore;
using valdaRia.Core.Domain.Interfaces;
using valdaRia.Core.Domain.Models.Enums;
using valdaRia.Domain.Core.Models;

namespace valdaRia.Core.Data.Repository
{
    public class JobTaskDetailRepository(ValdaRiaDbContext context) : Repository<JobTaskDetail>(context), IJobTaskDetailRepository
    {
        /// <summary>
        /// Returns null when no row matches both numbers; the command handlers check for that null
        /// before using the result.
        /// </summary>
        public Task<JobTaskDetail> GetByKey(string eTaxNo, string documentNo) =>
            DbSet.FirstOrDefaultAsync(x => x.EtaxNo == eTaxNo && x.DocumentNo == documentNo);

        /// <summary>
        /// The task's documents that have an email address.
        /// </summary>
        public Task<List<JobTaskDetail>> GetForSendEmailByTaskNo(string eTaxNo) =>
            DbSet.Where(x => x.EtaxNo == eTaxNo && ((x.EmailAddress1 != null && x.EmailAddress1 != "") || (x.EmailAddress2 != null && x.EmailAddress2 != "")))
                .OrderBy(x => x.DocumentNo).ToListAsync();

        /// <summary>
        /// The task's documents that have a telephone number.
        /// </summary>
        public Task<List<JobTaskDetail>> GetForSendSmsByTaskNo(string eTaxNo) =>
            DbSet.Where(x => x.EtaxNo == eTaxNo && x.SmstelNo != null && x.SmstelNo != "")
                .OrderBy(x => x.DocumentNo).ToListAsync();

        /// <summary>
        /// Both date bounds are inclusive. The status column holds the enum member's name as text,
        /// so it is compared with nameof, for example "FAIL".
        /// </summary>
        public Task<List<JobTaskDetail>> GetJobEmailFailByCompanyCodeAndDate(string companyCode, DateTime dateStart, DateTime dateEnd) =>
            DbSet.Where(x => x.CompanyCode == companyCode && x.EmailStatus == nameof(DeliveryStatus.FAIL) && x.DateCreated >= dateStart && x.DateCreated <= dateEnd)
                .ToListAsync();

        public Task<List<JobTaskDetail>> GetJobSmsFailByCompanyCodeAndDate(string companyCode, DateTime dateStart, DateTime dateEnd) =>
            DbSet.Where(x => x.CompanyCode == companyCode && x.SmsStatus == nameof(DeliveryStatus.FAIL) && x.DateCreated >= dateStart && x.DateCreated <= dateEnd)
                .ToListAsync();

        /// <summary>
        /// A missing row is skipped silently and nothing is saved.
        /// </summary>
        public async Task UpdateEmailStatusReport(string eTaxNo, string documentNo, DeliveryStatus status)
        {
            var detail = await GetByKey(eTaxNo, documentNo);
            if (detail != null)
            {
                detail.EmailStatus = status.ToString();
                await Db.SaveChangesAsync();
            }
        }
    }
}
