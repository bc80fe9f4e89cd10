/*
 * Builds batches of documents waiting for transfer to the RD. One EF Core query reads the details
 * without tracking, filters them and projects each match to its tax number, document number,
 * seller tax number and conversation id. The custom variant runs the same query with no product or
 * template filter. Paging uses skip and batchSize over a fixed sort order.
 */
using Microsoft.EntityFrameworkCore;
using valdaRia.Core.Domain.Interfaces;
using valdaRia.Core.Domain.Models.Enums;
using valdaRia.Domain.Core.Models;

namespace valdaRia.Core.Domain.Services
{
    /// <summary>
    /// Pending documents of a company created in a date range: mapped, of a type the RD takes, with
    /// no RD status and not sent automatically yet; oldest first (ties by key), after the first <c>skip</c>.
    /// </summary>
    public class DeliveryService(ValdaRiaDbContext db, IDocumentRepository documentRepository) : IDeliveryService
    {
        public Task<List<JobTaskDetailForRdDelivery>> GetJobTaskDetailForRdDelivery(string companyCode, string productCode, string templateNo, DateTime dateBegin, DateTime dateEnd, int batchSize, int skip)
        {
            // Fetched once before the query is built and used inside the Where as a Contains test
            // on DocumentType.
            var rdSupported = documentRepository.GetDocumentTypeRdSupported();
            // A null productCode or templateNo turns that filter off. Both date bounds are
            // inclusive, so a dateEnd at midnight leaves out the rest of that day. Sorting by
            // DateCreated, then EtaxNo, then DocumentNo gives Skip and Take a stable order between
            // batches. For example, skip 200 with batchSize 100 returns rows 201 to 300 of that
            // order.
            return db.JobTaskDetails.AsNoTracking()
                .Where(w => w.CompanyCode == companyCode
                            && (productCode == null || w.ProductCode == productCode)
                            && (templateNo == null || w.TemplateNo == templateNo)
                            && w.DateCreated >= dateBegin && w.DateCreated <= dateEnd
                            && w.RdstatusId == null
                            && w.StatusId == (int)DocumentStatuses.MappingTemplateSuccessfully
                            && rdSupported.Contains(w.DocumentType)
                            && w.DateAutoSendRd == null)
                .OrderBy(w => w.DateCreated)
                .ThenBy(w => w.EtaxNo)
                .ThenBy(w => w.DocumentNo)
                .Skip(skip)
                .Take(batchSize)
                .Select(w => new JobTaskDetailForRdDelivery { EtaxNo = w.EtaxNo, DocumentNo = w.DocumentNo, SellerTaxNo = w.SellerTaxNo, ConversationId = w.ConversationId })
                .ToListAsync();
        }

        /// <summary>
        /// The same query for the whole company: product and template are passed as null, which
        /// turns those filters off.
        /// </summary>
        public Task<List<JobTaskDetailForRdDelivery>> GetJobTaskDetailWaitingSendRdCustomAsync(string companyCode, DateTime dateStart, DateTime dateEnd, int batchSize, int skip) =>
            GetJobTaskDetailForRdDelivery(companyCode, null, null, dateStart, dateEnd, batchSize, skip);
    }
}
