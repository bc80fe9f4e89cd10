/*
 * Writes and queries document timeline entries in JobTaskDetailHistories. Both insert methods end
 * in InsertTimelineFromSystemAsync, which adds one row stamped with ZonedDateTimeHelper.Now and
 * saves it right away. AnyTimelineAsync only reads.
 */
using Microsoft.EntityFrameworkCore;
using valdaRia.Core.Domain.Interfaces;
using valdaRia.Core.Domain.Models.Enums;
using valdaRia.Domain.Core.Models;
using ZonedDateTime;

namespace valdaRia.Core.Domain.Services
{
    /// <summary>
    /// Timeline entries of the documents, saved at once.
    /// </summary>
    public class JobTaskDetailHistoryService(ValdaRiaDbContext db) : IJobTaskDetailHistoryService
    {
        /// <summary>
        /// Records the same entry with a null CreatedBy.
        /// </summary>
        public Task InsertTimelineAsync(string eTaxNo, string documentNo, string documentType, string companyCode, EventHistoryType historyType, UserHistoryType userType, string data = null, string description = null) =>
            InsertTimelineFromSystemAsync(eTaxNo, documentNo, documentType, companyCode, historyType, userType, data, description, null);

        public async Task InsertTimelineFromSystemAsync(string eTaxNo, string documentNo, string documentType, string companyCode, EventHistoryType historyType, UserHistoryType userType, string data, string description, string createdBy)
        {
            db.JobTaskDetailHistories.Add(new JobTaskDetailHistory
            {
                EtaxNo = eTaxNo,
                DocumentNo = documentNo,
                DocumentType = documentType,
                CompanyCode = companyCode,
                HistoryType = historyType,
                UserType = userType,
                Data = data,
                Description = description,
                CreatedBy = createdBy,
                DateCreated = ZonedDateTimeHelper.Now
            });
            // Saves every change this context is tracking, not only the new entry, so earlier
            // unsaved edits made through the same context are written here too.
            await db.SaveChangesAsync();
        }

        /// <summary>
        /// True when the document has at least one entry of that history type; the user type, data
        /// and creator are not compared.
        /// </summary>
        public Task<bool> AnyTimelineAsync(string eTaxNo, string documentNo, EventHistoryType historyType) =>
            db.JobTaskDetailHistories.AnyAsync(x => x.EtaxNo == eTaxNo && x.DocumentNo == documentNo && x.HistoryType == historyType);
    }
}
