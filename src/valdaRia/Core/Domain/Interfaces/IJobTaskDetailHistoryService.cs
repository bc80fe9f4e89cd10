/*
 * Declares how timeline entries of a document are written and checked.
 */
using valdaRia.Core.Domain.Models.Enums;

namespace valdaRia.Core.Domain.Interfaces
{
    /// <summary>
    /// Writes the timeline of a document.
    /// </summary>
    public interface IJobTaskDetailHistoryService
    {
        Task InsertTimelineAsync(string eTaxNo, string documentNo, string documentType, string companyCode, EventHistoryType historyType, UserHistoryType userType, string data = null, string description = null);

        /// <summary>
        /// Unlike InsertTimelineAsync, data and description are required here, and the creator is
        /// passed explicitly.
        /// </summary>
        Task InsertTimelineFromSystemAsync(string eTaxNo, string documentNo, string documentType, string companyCode, EventHistoryType historyType, UserHistoryType userType, string data, string description, string createdBy);

        /// <summary>
        /// Tells whether the document already has an entry of the given type.
        /// </summary>
        Task<bool> AnyTimelineAsync(string eTaxNo, string documentNo, EventHistoryType historyType);
    }
}
