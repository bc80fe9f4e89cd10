/*
 * Declares the DocOne file service. File-manager operations each take a directory-content model
 * and the acting system user, and return a FileManagerResponse. Downloads come back as push
 * streams, and file records can be looked up by request model, customer key or document id. The
 * service also builds a DocOneFile from a job task detail and turns such a file into a path.
 */
using System.Threading.Tasks;
using valdaRia.Delivery.Domain.Models.TOne;
using valdaRia.Delivery.Domain.ViewModels;
using valdaRia.Delivery.Domain.ViewModels.FileManagements;
using valdaRia.Domain.Core.Interfaces;
using valdaRia.Domain.Core.Models;

namespace valdaRia.Delivery.Domain.Interfaces
{
    public interface IDocOneService
    {
        /// <summary>
        /// Streams one directory entry for a company code. Unlike the other file-manager calls, it
        /// takes no system user.
        /// </summary>
        Task<PushStreamResult> CloudFlareR2Download(string companyCode, FileManagerDirectoryContent data);
        Task<FileManagerResponse> Copy(FileManagerDirectoryContent model, ISystemUser systemUser);
        Task<FileManagerResponse> Create(FileManagerDirectoryContent model, ISystemUser systemUser);
        Task<FileManagerResponse> Delete(FileManagerDirectoryContent model, ISystemUser systemUser);
        Task<FileManagerResponse> Details(FileManagerDirectoryContent model, ISystemUser systemUser);
        Task<FileManagerResponse> Move(FileManagerDirectoryContent model, ISystemUser systemUser);
        Task<FileManagerResponse> Read(FileManagerDirectoryContent model, ISystemUser systemUser);
        Task<FileManagerResponse> Rename(FileManagerDirectoryContent model, ISystemUser systemUser);
        Task<FileManagerResponse> Search(FileManagerDirectoryContent model, ISystemUser systemUser);

        /// <summary>
        /// Lists file info for a request model; GetFileInfo below returns a single file.
        /// </summary>
        Task<GetFileInfoListResponse> GetFileInfoList(GetFileInfoListModel model);

        Task<GetFileResponse> GetFile(GetFileModel model);

        /// <summary>
        /// Fetches a file without a request model, keyed by subdomain and account hash.
        /// </summary>
        Task<GetFileResponse> GetFileByCustomerKey(string subDomain, string accountHash);

        /// <summary>
        /// The params array lets one call pass several entries.
        /// </summary>
        Task<PushStreamResult> Download(string path, string[] names, ISystemUser systemUser, string ipAddress, params FileManagerDirectoryContent[] datas);
        /// <summary>
        /// The only synchronous member; it derives a path string from a DocOneFile.
        /// </summary>
        string GetPathFile(DocOneFile docOneFile);
		/// <summary>
		/// Builds a DocOneFile from a job task detail, using the given PDF name format and company
		/// code.
		/// </summary>
		Task<DocOneFile> GetDocOneFileAsync(JobTaskDetail taskDetail, string pdfNameFormat, string companyCode);

		/// <summary>
		/// Looks up file info by a numeric document id, scoped to a customer code.
		/// </summary>
		Task<DocOneFileInfoResponse> GetDocOneFileInfoById(int docId, string customerCode);

	}
}
