using valdaRia.Domain.Core.Models;

namespace valdaRia.Core.Domain.Interfaces
{
    public interface IDocumentRepository
    {
        /// <summary>
        /// The document types the RD gateway takes.
        /// </summary>
        List<string> GetDocumentTypeRdSupported();

        Task<Document> GetByIdAsync(string documentType);
    }
}
