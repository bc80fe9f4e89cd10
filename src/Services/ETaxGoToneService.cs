/*
 * Reads and writes the eDoc task tables, templates, SMS senders, SMS reports and archived DocOne
 * files through the one DbContext of the current scope. Each insert saves at once with its own
 * SaveChangesAsync and hands back the entity with any generated keys. Because SaveChangesAsync
 * commits everything the context tracks, an insert also saves other pending changes made in the
 * same scope. Tasks are found by customer, the product code composed by GenerateProductCode, and
 * cycle. InsertEDocTask answers null when its insert fails. The running totals are added in SQL
 * through ExecuteUpdateAsync, which bypasses tracked entities.
 */
using Microsoft.EntityFrameworkCore;
using valdaRia.Core.Domain.PagingRequest;
using valdaRia.Core.Domain.ViewModels.ValdaRiaTone;
using valdaRia.Delivery.Domain.Interfaces;
using valdaRia.Delivery.Domain.Models.Constants;
using valdaRia.Delivery.Domain.Models.DocSign;
using valdaRia.Delivery.Domain.Models.TOne;
using valdaRia.Delivery.Domain.ViewModels;
using valdaRia.Domain.Core.Enums;
using valdaRia.Domain.Core.Models;

namespace valdaRia.Delivery.Domain.Services;

/// <summary>
/// The "Tone" tables: eDoc tasks and their details, templates, SMS senders and reports, and the
/// DocOne archive. Members no job reaches are not supported.
/// </summary>
public class ETaxGoToneService(ValdaRiaDbContext db) : IETaxGoToneService
{
    /// <summary>
    /// A null accountNo or documentNo drops that filter. With both null, any detail of the job
    /// counts; with only documentNo "D1", any account's detail for D1 counts.
    /// </summary>
    public Task<bool> DocTaskAnyDetail(string jobOrderNo, string accountNo = null, string documentNo = null) =>
        db.EDocTaskDetails.AnyAsync(x => x.JobOrderNo == jobOrderNo
            && (accountNo == null || x.AccountNo == accountNo)
            && (documentNo == null || x.DocumentNo == documentNo));

    /// <summary>
    /// The result has twenty characters: "JO", fifteen digits of UTC time from the two-digit year
    /// down to milliseconds, then a random number from 000 to 999. Nothing here checks it against
    /// existing tasks.
    /// </summary>
    public Task<string> EDocGenerateJobOrderNo() =>
        Task.FromResult($"JO{DateTime.UtcNow:yyMMddHHmmssfff}{Random.Shared.Next(1000):D3}");

    /// <summary>
    /// The eDoc product of a product, template and delivery type, e.g. "P01-T1-1".
    /// </summary>
    public Task<string> GenerateProductCode(string productCode, string templateNo, DeliveryType type) =>
        Task.FromResult($"{productCode}-{templateNo}-{(int)type}");

    /// <summary>
    /// Returns the first key row of the customer, or null. With several rows no order is set, so
    /// which one comes back is not fixed.
    /// </summary>
    public Task<DocOneApisKey> GetApiKeyByCustomerCode(string customerCode) =>
        db.DocOneApisKeys.FirstOrDefaultAsync(x => x.CustomerCode == customerCode);

    /// <summary>
    /// Both the sender id and the customer must match, so another customer's sender id gives null.
    /// </summary>
    public Task<SmsSender> GetSmsSenderName(string customerCode, int senderId) =>
        db.SmsSenders.FirstOrDefaultAsync(x => x.SenderId == senderId && x.CustomerCode == customerCode);

    public async Task<EDocTask> GetTaskByCustomerProductCycle(string customerCode, string productCode, string templateNo, DateTime cycle, DeliveryType type)
    {
        // The stored ProductCode is the composed code, not the plain product code. The cycle must
        // equal the stored one exactly, time of day included.
        var eDocProductCode = await GenerateProductCode(productCode, templateNo, type);
        return await db.EDocTasks.FirstOrDefaultAsync(x => x.CustomerCode == customerCode && x.ProductCode == eDocProductCode && x.Cycle == cycle);
    }

    /// <summary>
    /// The template id and the customer must both match; otherwise the result is null.
    /// </summary>
    public Task<Template> GetTemplateEmail(string customerCode, int templateId) =>
        db.Templates.FirstOrDefaultAsync(x => x.TemplateId == templateId && x.CustomerCode == customerCode);

    /// <summary>
    /// SMS templates come from the same table, with the same filter, as email ones; nothing here
    /// tells the two kinds apart.
    /// </summary>
    public Task<Template> GetTemplateSms(string customerCode, int templateId) => GetTemplateEmail(customerCode, templateId);

    /// <summary>
    /// One result row: a file already archived under the same customer, name and cycle is refused.
    /// </summary>
    public async Task<List<DocOne_InsertFile_valdaRiaResult>> InsertDocOneFile(DocOneFile docOneFile)
    {
        // The duplicate test uses customer, file name and DateCycle together, so the same name in
        // another cycle is accepted.
        if (await db.DocOneFiles.AnyAsync(x => x.CustomerCode == docOneFile.CustomerCode && x.FileName == docOneFile.FileName && x.DateCycle == docOneFile.DateCycle))
        {
            return [new DocOne_InsertFile_valdaRiaResult { IsSuccess = false, Message = $"File '{docOneFile.FileName}' already exists" }];
        }
        db.DocOneFiles.Add(docOneFile);
        await db.SaveChangesAsync();
        // On success, Message holds the DocId as text. It is read after saving, when EF Core has
        // written back any generated key.
        return [new DocOne_InsertFile_valdaRiaResult { IsSuccess = true, Message = docOneFile.DocId.ToString() }];
    }

    public Task<DocOneAccessLog> InsertDocOneLog(DocOneAccessLog log) => Insert(log);

    /// <summary>
    /// Null when a task of the same customer, eDoc product and cycle was made meanwhile; the
    /// refused task is no longer tracked.
    /// </summary>
    public async Task<EDocTask> InsertEDocTask(EDocTask task)
    {
        try
        {
            return await Insert(task);
        }
        catch (DbUpdateException)
        {
            // Left in the Added state, the task would be inserted again, and fail again, by the
            // next SaveChangesAsync on this scoped context.
            db.Entry(task).State = EntityState.Detached;
            return null;
        }
    }

    public Task<EDocSmsreport> InsertSmsReport(EDocSmsreport smsreport) => Insert(smsreport);

    /// <summary>
    /// One SaveChangesAsync covers the whole list, and EF Core runs it in one transaction, so
    /// either all details are saved or none are. An empty list saves nothing and comes back empty.
    /// </summary>
    public async Task<List<EDocTaskDetail>> InsertTaskDetail(List<EDocTaskDetail> taskDetails)
    {
        db.EDocTaskDetails.AddRange(taskDetails);
        await db.SaveChangesAsync();
        return taskDetails;
    }

    public async Task<bool> UpdateStatusTaskByAccountNoAsync(string jobOrderNo, UpdateTaskByAccountNoDto taskAccount)
    {
        // Only the first matching detail is changed, even if several share the job, account and
        // document. When none matches, the method returns false and saves nothing.
        var detail = await db.EDocTaskDetails.FirstOrDefaultAsync(x => x.JobOrderNo == jobOrderNo && x.AccountNo == taskAccount.AccountNo && x.DocumentNo == taskAccount.DocumentNo);
        if (detail == null)
        {
            return false;
        }
        detail.StatusId = taskAccount.StatusId;
        await db.SaveChangesAsync();
        return true;
    }

    /// <summary>
    /// Null when no task has this job order number.
    /// </summary>
    public Task<EDocTask> EDocTaskGetByJobOrderNo(string jobOrderNo) => db.EDocTasks.FirstOrDefaultAsync(x => x.JobOrderNo == jobOrderNo);

    /// <summary>
    /// Adds in the database itself, so updates running at the same time all count.
    /// </summary>
    public async Task<bool> UpdateTotalQtyTaskAsync(string jobOrderNo, UpdateTotalQtyTaskDto totalQtyTaskDto) =>
        await db.EDocTasks.Where(x => x.JobOrderNo == jobOrderNo).ExecuteUpdateAsync(s => s
            .SetProperty(x => x.TotalQty, x => (x.TotalQty ?? 0) + totalQtyTaskDto.TotalQty)
            .SetProperty(x => x.TotalEmailQty, x => (x.TotalEmailQty ?? 0) + totalQtyTaskDto.TotalEmailQty)) > 0;

    /// <summary>
    /// Shared by the single-row inserts; the entity comes back tracked, with generated values
    /// filled in after saving.
    /// </summary>
    private async Task<T> Insert<T>(T entity) where T : class
    {
        db.Add(entity);
        await db.SaveChangesAsync();
        return entity;
    }

    /// <summary>
    /// From here down, every member throws NotSupportedException when called.
    /// </summary>
    public Task<EDocTaskDetail> DocTaskDetail(string jobOrderNo, string accountNo, string documentNo) => throw new NotSupportedException();
    public Task<bool> DocTaskMatchType(string jobOrderNo, DeliveryType type) => throw new NotSupportedException();
    public Task<DocOneApisKey> GetApiKey(string apiKey) => throw new NotSupportedException();
    public Task<List<DocOneFile>> GetFileInfo(string companyCode, string productCode, string issueDate, string extension, EnabledFeatures enabledFeatures = EnabledFeatures.None) => throw new NotSupportedException();
    public Task<DocOneFile> GetFileInfoById(int id, string companyCode) => throw new NotSupportedException();
    public Task<List<DocOneFile>> GetFileInfoByName(string companyCode, string name, string issueDate = null) => throw new NotSupportedException();
    public Task<List<EDocSmsreport>> GetSmsReportIncomplete(List<string> jobOrderNos) => throw new NotSupportedException();
    public Task<List<DocOneFile>> DocFileFilter(SearchDocFileDto searchDocFileDto) => throw new NotSupportedException();
    public Task<EDocResendRequest> InsertEDocResendRequest(EDocResendRequest resendRequest) => throw new NotSupportedException();
    public Task<EDocTask> UpdateEDocTask(EDocTask task) => throw new NotSupportedException();
    public Task<EDocSmsreport> UpdateSmsReport(EDocSmsreport smsReport) => throw new NotSupportedException();
    public Task<List<DateTime>> GetDocOneFileIssueDate(string companyCode, string productCode, string date = null, EnabledFeatures enabledFeatures = EnabledFeatures.None) => throw new NotSupportedException();
    public Task<List<DocOneFile>> GetFileInfoV2(string companyCode, string productCode, DateTime fileCycle, List<string> fileNames) => throw new NotSupportedException();
    public Task<DocOneRequestDocOneIdResult> DocOneRequestDocOneId(DocOneRequestDocOneIdRequest docOneIdRequest) => throw new NotSupportedException();
    public Task<DocOne_InsertFile_valdaRiaResult> DocOneInsertFileValdaRiaAsync(DocOneInsertFileValdaRiaRequest docOneInsert) => throw new NotSupportedException();
    public Task<List<Certificate>> DocsignCertificatesAsync() => throw new NotSupportedException();
    public Task<Certificate> DocsignCertificatesByCompanyCodeAsync(string companyCode) => throw new NotSupportedException();
    public Task<Certificate> DocsignCertificatesByCustomerCodeAsync(string customerCode) => throw new NotSupportedException();
    public Task<DataGridDto<List<Certificate>>> DocsignCertificateFilterAsync(CertificateFilterDto filter) => throw new NotSupportedException();
    public Task<List<Certificate>> DocsignCertificatesByStatusAsync(CertificateFilterStatus filterStatus) => throw new NotSupportedException();
    public Task<List<EDocDeliveryReport>> FixIssueStatusAsync(DeliveryReportFilterDto filter) => throw new NotSupportedException();
    public Task<List<Template>> UpdateTemplateReplyToAsync(string customerCode, string replyEmail) => throw new NotSupportedException();
}
