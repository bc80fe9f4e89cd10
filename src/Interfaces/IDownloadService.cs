/*
 * Declares two downloads returned as push streams, one filtered by date and time and one by
 * document id and type. Both take the acting system user and the caller's IP address.
 */
using System.Threading.Tasks;
using valdaRia.Delivery.Domain.ViewModels;
using valdaRia.Delivery.Domain.ViewModels.FileManagements;
using valdaRia.Domain.Core.Interfaces;

namespace valdaRia.Delivery.Domain.Interfaces;

public interface IDownloadService
{
    Task<PushStreamResult> DownloadFilterByDateTime(DownloadByDateTimeModel data, ISystemUser systemUser, string ipAddress);
    Task<PushStreamResult> DownloadByDocumentId(string documentId, string documentType, ISystemUser systemUser, string ipAddress);
}
