using valdaRia.Core.Domain.Models.Enums;

namespace valdaRia.Core.Domain.Interfaces
{
    public interface IJobTaskDetailService
    {
        /// <summary>
        /// Mails the document's PDF to its addresses and records the attempt; true on success.
        /// </summary>
        Task<bool> SendDocumentToBuyer(string eTaxNo, string documentNo, string language, CancellationToken cancellationToken = default);

        Task UpdateRDStatusAsync(string eTaxNo, string documentNo, TransferRdStatus status);
    }
}
