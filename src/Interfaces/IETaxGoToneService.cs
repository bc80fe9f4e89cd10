/*
 * Declares the data layer for delivery. It covers e-document tasks and their details, DocOne file
 * records and access logs, SMS reports and sender names, email and SMS templates, API keys, resend
 * requests and signing certificates. Every member is async. Tasks are addressed by job order
 * number or by the customer, product, template, cycle and type key. Files are addressed by company
 * code together with product, issue date, name or id.
 */
using valdaRia.Core.Domain.PagingRequest;
using valdaRia.Delivery.Domain.Models.Constants;
using valdaRia.Delivery.Domain.Models.DocSign;
using valdaRia.Delivery.Domain.Models.TOne;
using valdaRia.Delivery.Domain.ViewModels;
using valdaRia.Domain.Core.Interfaces;
using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using valdaRia.Core.Domain.ViewModels.ValdaRiaTone;

namespace valdaRia.Delivery.Domain.Interfaces;

/// <summary>
/// Interface for Tone Context service.
/// </summary>
public interface IETaxGoToneService
{
    /// <summary>
    /// Returns a bool for whether matching task details exist; accountNo and documentNo are
    /// optional and default to null.
    /// </summary>
    Task<bool> DocTaskAnyDetail(string jobOrderNo, string accountNo = null, string documentNo = null);

    /// <summary>
    /// Returns one detail rather than a bool, and here the account and document numbers are
    /// required.
    /// </summary>
    Task<EDocTaskDetail> DocTaskDetail(string jobOrderNo, string accountNo, string documentNo);

    Task<bool> DocTaskMatchType(string jobOrderNo, DeliveryType type);

    /// <summary>
    /// Produces a new job order number with no input, so callers obtain it before inserting a task.
    /// </summary>
    Task<string> EDocGenerateJobOrderNo();

    /// <summary>
    /// Derives a product code string from a product code, a template number and a delivery type.
    /// </summary>
    Task<string> GenerateProductCode(string productCode, string templateNo, DeliveryType type);

    Task<DocOneApisKey> GetApiKey(string apiKey);

    Task<DocOneApisKey> GetApiKeyByCustomerCode(string customerCode);

    /// <summary>
    /// issueDate and extension are passed as strings, and enabledFeatures defaults to
    /// EnabledFeatures.None.
    /// </summary>
    Task<List<DocOneFile>> GetFileInfo(string companyCode, string productCode, string issueDate, string extension, valdaRia.Domain.Core.Enums.EnabledFeatures enabledFeatures = valdaRia.Domain.Core.Enums.EnabledFeatures.None);

    Task<DocOneFile> GetFileInfoById(int id, string companyCode);

    /// <summary>
    /// issueDate is optional here and defaults to null.
    /// </summary>
    Task<List<DocOneFile>> GetFileInfoByName(string companyCode, string name, string issueDate = null);

    /// <summary>
    /// Takes a list of job order numbers, whereas IEDocSmsReportRepository.GetReportIncomplete
    /// takes no filter.
    /// </summary>
    Task<List<EDocSmsreport>> GetSmsReportIncomplete(List<string> jobOrderNos);

    Task<SmsSender> GetSmsSenderName(string customerCode, int senderId);

    Task<EDocTask> GetTaskByCustomerProductCycle(string customerCode, string productCode, string templateNo, DateTime cycle, DeliveryType type);

    Task<Template> GetTemplateEmail(string customerCode, int templateId);

    Task<Template> GetTemplateSms(string customerCode, int templateId);

    /// <summary>
    /// Inserts a single DocOneFile but returns a list of DocOne_InsertFile_valdaRiaResult rows.
    /// </summary>
    Task<List<DocOne_InsertFile_valdaRiaResult>> InsertDocOneFile(DocOneFile docOneFile);

	Task<List<DocOneFile>> DocFileFilter(SearchDocFileDto searchDocFileDto);

	Task<DocOneAccessLog> InsertDocOneLog(DocOneAccessLog log);

    Task<EDocResendRequest> InsertEDocResendRequest(EDocResendRequest resendRequest);

    Task<EDocTask> InsertEDocTask(EDocTask task);

    Task<EDocSmsreport> InsertSmsReport(EDocSmsreport smsreport);

    Task<List<EDocTaskDetail>> InsertTaskDetail(List<EDocTaskDetail> taskDetails);

    Task<EDocTask> UpdateEDocTask(EDocTask task);

    /// <summary>
    /// Updates task status for one account within the job named by jobOrderNo, and reports success
    /// as a bool.
    /// </summary>
    Task<bool> UpdateStatusTaskByAccountNoAsync(string jobOrderNo, UpdateTaskByAccountNoDto taskAccount);

	Task<EDocTask> EDocTaskGetByJobOrderNo(string jobOrderNo);

	Task<bool> UpdateTotalQtyTaskAsync(string jobOrderNo, UpdateTotalQtyTaskDto totalQtyTaskDto);

	Task<EDocSmsreport> UpdateSmsReport(EDocSmsreport smsReport);

	/// <summary>
	/// date is nullable and optional; the result is a list of issue dates rather than file records.
	/// </summary>
	Task<List<DateTime>> GetDocOneFileIssueDate(string companyCode, string productCode, string? date = null, valdaRia.Domain.Core.Enums.EnabledFeatures enabledFeatures = valdaRia.Domain.Core.Enums.EnabledFeatures.None);

    /// <summary>
    /// Unlike GetFileInfo, the cycle is a DateTime and a list of file names is passed in.
    /// </summary>
    Task<List<DocOneFile>> GetFileInfoV2(string companyCode, string productCode, DateTime fileCycle, List<string> fileNames);

    Task<DocOneRequestDocOneIdResult> DocOneRequestDocOneId(DocOneRequestDocOneIdRequest docOneIdRequest);

    /// <summary>
    /// Inserts from a request object and returns one result, whereas InsertDocOneFile returns a
    /// list.
    /// </summary>
    Task<DocOne_InsertFile_valdaRiaResult> DocOneInsertFileValdaRiaAsync(DocOneInsertFileValdaRiaRequest docOneInsert);

    /// <summary>
    /// The certificate queries return all certificates, one by company code, one by customer code,
    /// a paged DataGridDto from a filter, or a list by status filter.
    /// </summary>
    Task<List<Certificate>> DocsignCertificatesAsync();

    Task<Certificate> DocsignCertificatesByCompanyCodeAsync(string companyCode);

    Task<Certificate> DocsignCertificatesByCustomerCodeAsync(string customerCode);

    Task<DataGridDto<List<Certificate>>> DocsignCertificateFilterAsync(CertificateFilterDto filter);
	Task<List<Certificate>> DocsignCertificatesByStatusAsync(CertificateFilterStatus filterStatus);

	Task<List<EDocDeliveryReport>> FixIssueStatusAsync(DeliveryReportFilterDto filter);

    /// <summary>
    /// Sets a customer's reply-to email and returns the affected templates, whose entries may be
    /// null.
    /// </summary>
    Task<List<Template?>> UpdateTemplateReplyToAsync(string customerCode, string replyEmail);
}
