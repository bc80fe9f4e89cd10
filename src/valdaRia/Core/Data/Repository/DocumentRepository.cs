/*
 * Reads Document rows through the base repository's DbSet.
 */
using Microsoft.EntityFrameworkCore;
using valdaRia.Core.Domain.Interfaces;
using valdaRia.Domain.Core.Models;

namespace valdaRia.Core.Data.Repository
{
    public class DocumentRepository(ValdaRiaDbContext context) : Repository<Document>(context), IDocumentRepository
    {
        /// <summary>
        /// This runs synchronously and returns the types whose EbXmlSymbol is neither null nor
        /// empty.
        /// </summary>
        public List<string> GetDocumentTypeRdSupported() =>
            DbSet.Where(x => x.EbXmlSymbol != null && x.EbXmlSymbol != "").Select(x => x.DocumentType).ToList();

        /// <summary>
        /// Null when no row has this document type.
        /// </summary>
        public Task<Document> GetByIdAsync(string documentType) => DbSet.FirstOrDefaultAsync(x => x.DocumentType == documentType);
    }
}
