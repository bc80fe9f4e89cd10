/*
 * Finds the archived file that a job task detail points to and builds its path. GetDocOneFileAsync
 * looks the detail's PdfDocOneFileId up among the company's DocOneFiles, so the same id under
 * another company gives null. Its result feeds GetPathFile, which reads the file's fields and so
 * needs a non-null file. A null AbsolutePath leaves just the file name. On a Unix-style system the
 * folder "/data/c1" with "A1.pdf" gives "/data/c1/A1.pdf". A null FileName makes Path.Combine
 * throw ArgumentNullException.
 */
using Microsoft.EntityFrameworkCore;
using valdaRia.Delivery.Domain.Interfaces;
using valdaRia.Delivery.Domain.Models.TOne;
using valdaRia.Delivery.Domain.ViewModels;
using valdaRia.Delivery.Domain.ViewModels.FileManagements;
using valdaRia.Domain.Core.Interfaces;
using valdaRia.Domain.Core.Models;

namespace valdaRia.Delivery.Domain.Services;

/// <summary>
/// The DocOne archive: the file recorded for a task detail (its PdfDocOneFileId) and where that
/// file lies. Members no job reaches are not supported.
/// </summary>
public class DocOneService(ValdaRiaDbContext db) : IDocOneService
{
    /// <summary>
    /// The detail's DocOne file of the company, or null while none is recorded for it.
    /// </summary>
    public async Task<DocOneFile> GetDocOneFileAsync(JobTaskDetail taskDetail, string pdfNameFormat, string companyCode) =>
        taskDetail.PdfDocOneFileId is int docId
            ? await db.DocOneFiles.FirstOrDefaultAsync(x => x.DocId == docId && x.CustomerCode == companyCode)
            : null;

    /// <summary>
    /// The file's folder (AbsolutePath) joined with its name.
    /// </summary>
    public string GetPathFile(DocOneFile docOneFile) => Path.Combine(docOneFile.AbsolutePath ?? string.Empty, docOneFile.FileName);

    /// <summary>
    /// Every member from here to the end throws NotSupportedException, so a call to any of them
    /// fails at run time, not at compile time. The file-manager parameter types they take carry no
    /// data.
    /// </summary>
    public Task<PushStreamResult> CloudFlareR2Download(string companyCode, FileManagerDirectoryContent data) => throw new NotSupportedException();
    public Task<FileManagerResponse> Copy(FileManagerDirectoryContent model, ISystemUser systemUser) => throw new NotSupportedException();
    public Task<FileManagerResponse> Create(FileManagerDirectoryContent model, ISystemUser systemUser) => throw new NotSupportedException();
    public Task<FileManagerResponse> Delete(FileManagerDirectoryContent model, ISystemUser systemUser) => throw new NotSupportedException();
    public Task<FileManagerResponse> Details(FileManagerDirectoryContent model, ISystemUser systemUser) => throw new NotSupportedException();
    public Task<FileManagerResponse> Move(FileManagerDirectoryContent model, ISystemUser systemUser) => throw new NotSupportedException();
    public Task<FileManagerResponse> Read(FileManagerDirectoryContent model, ISystemUser systemUser) => throw new NotSupportedException();
    public Task<FileManagerResponse> Rename(FileManagerDirectoryContent model, ISystemUser systemUser) => throw new NotSupportedException();
    public Task<FileManagerResponse> Search(FileManagerDirectoryContent model, ISystemUser systemUser) => throw new NotSupportedException();
    public Task<GetFileInfoListResponse> GetFileInfoList(GetFileInfoListModel model) => throw new NotSupportedException();
    public Task<GetFileResponse> GetFile(GetFileModel model) => throw new NotSupportedException();
    public Task<GetFileResponse> GetFileByCustomerKey(string subDomain, string accountHash) => throw new NotSupportedException();
    public Task<PushStreamResult> Download(string path, string[] names, ISystemUser systemUser, string ipAddress, params FileManagerDirectoryContent[] datas) => throw new NotSupportedException();
    public Task<DocOneFileInfoResponse> GetDocOneFileInfoById(int docId, string customerCode) => throw new NotSupportedException();
}
