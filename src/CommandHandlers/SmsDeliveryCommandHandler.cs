/*
 * Delivers tax documents by SMS for two commands: one sends every pending detail of a task number,
 * the other sends one document, with an optional override number, resend id and new PDF password.
 * Both handlers check the request and load job task details, then call RequestValidation.
 * RequestValidation makes sure a daily eDoc task exists and gathers the company, product, SMS
 * template and sender name. SendSmsProcessing then fetches the PDF, re-encrypts it if asked,
 * records the eDoc task detail, and for each phone number adds a delivery report and sends the
 * text built by PasteValuesToTemplate. Failures raise an event or notification on the bus and
 * return false; after sending, the eDoc task quantity is updated.
 */
using AutoMapper;
using valdaRia.Core.Domain.Commands;
using valdaRia.Core.Domain.Interfaces;
using valdaRia.Delivery.Domain.Commands.EDocs;
using valdaRia.Delivery.Domain.Commands.Sms;
using valdaRia.Delivery.Domain.Extensions;
using valdaRia.Delivery.Domain.Interfaces;
using valdaRia.Delivery.Domain.Models.Constants;
using valdaRia.Delivery.Domain.ViewModels;
using valdaRia.Delivery.Domain.Validations.Sms;
using valdaRia.Domain.Core.Bus;
using valdaRia.Domain.Core.Commands;
using valdaRia.Domain.Core.Interfaces;
using valdaRia.Domain.Core.Models;
using valdaRia.Domain.Core.Notifications;
using valdaRia.Core.Domain.Models;
using valdaRia.Delivery.Domain.Models.TOne;
using valdaRia.Domain.Core.Enums;
using valdaRia.Domain.Core.Events;
using Gofive.Hsm.Core.Interfaces;
using MediatR;
using Microsoft.Extensions.Options;
using Polly;
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using ZonedDateTime;
using TKSLibrary;

namespace valdaRia.Delivery.Domain.CommandHandlers
{
    /// <summary>
    /// Takes the unit of work, bus and notification handler through DeliveryCommandHandler, whose
    /// Bus and notification helpers are used throughout.
    /// </summary>
    public class SmsDeliveryCommandHandler : DeliveryCommandHandler,
        IRequestHandler<ProcessTaskScheduleSmsDeliveryCommand, bool>,
        IRequestHandler<ProcessTaskSmsDeliveryCommand, bool>
    {
        private readonly IMapper mapper;
        private readonly ISmsService smsService;
        private readonly IEDocService eDocService;
        private readonly IShortenUrlService shortenUrlService;
        private readonly ICompanyRepository companyRepository;
        private readonly IJobTaskRepository jobTaskRepository;
        private readonly IJobTaskDetailRepository jobTaskDetailRepository;
        private readonly IProductRepository productRepository;
        private readonly ITransferRepository transferRepository;
        private readonly IOptionsSnapshot<AppSettings> appSettingsOptions;
        private readonly IDocOneService docOneService;
        /// <summary>
        /// Supplies the SMS template text and the sender name looked up by the product's configured
        /// ids.
        /// </summary>
        private readonly IETaxGoToneService valdaRiaToneService;
        private readonly IFileService fileService;
        /// <summary>
        /// Used only through TryEncrypt, which turns any exception it throws into a null result.
        /// </summary>
        private readonly IPdfEncrypter pdfEncrypter;
        private readonly ILoggingService loggingService;
        /// <summary>
        /// Read through the options snapshot on every access instead of being cached in a field.
        /// </summary>
        private AppSettings AppSettings => appSettingsOptions.Value;

        /// <summary>
        /// Only stores the injected services; uow, bus and notifications are handed to the base
        /// class.
        /// </summary>
        public SmsDeliveryCommandHandler(
           IUnitOfWork uow,
           IMediatorHandler bus,
           IDomainNotificationHandler notifications,
           IMapper mapper,
           ISmsService smsService,
           IEDocService eDocService,
           IShortenUrlService shortenUrlService,
           ICompanyRepository companyRepository,
           IJobTaskRepository jobTaskRepository,
           IJobTaskDetailRepository jobTaskDetailRepository,
           IProductRepository productRepository,
           ITransferRepository transferRepository,
           IOptionsSnapshot<AppSettings> appSettingsOptions,
           IDocOneService docOneService,
           IETaxGoToneService valdaRiaToneService,
           IFileService fileService,
           IPdfEncrypter pdfEncrypter,
           ILoggingService loggingService
       ) : base(uow, bus, notifications)
        {
            this.mapper = mapper;
            this.smsService = smsService;
            this.eDocService = eDocService;
            this.shortenUrlService = shortenUrlService;
            this.companyRepository = companyRepository;
            this.jobTaskRepository = jobTaskRepository;
            this.jobTaskDetailRepository = jobTaskDetailRepository;
            this.productRepository = productRepository;
            this.transferRepository = transferRepository;
            this.appSettingsOptions = appSettingsOptions;
            this.docOneService = docOneService;
            this.valdaRiaToneService = valdaRiaToneService;
            this.fileService = fileService;
            this.pdfEncrypter = pdfEncrypter;
            this.loggingService = loggingService;
        }

        /// <summary>
        /// Batch send for a whole task number. The result comes from the quantity update, not from
        /// the sends, so a failed message does not make this handler return false.
        /// </summary>
        public async Task<bool> Handle(ProcessTaskSmsDeliveryCommand request, CancellationToken cancellationToken)
        {
            if (!request.IsValid())
            {
                NotifyValidationErrors(request);
                return false;
            }
            loggingService.Log("Send SMS", request);

            // Checked before RequestValidation, so no daily eDoc task is created when there is
            // nothing to send.
            var jobTaskDetails = await jobTaskDetailRepository.GetForSendSmsByTaskNo(request.ETaxNo);
            if (!jobTaskDetails.Any())
            {
                await Bus.RaiseEvent(new StoredEvent(Constants.EventMessageTypeSms, EventTypes.Info, "No task detail to send", request.ETaxNo));
                return false;
            }

            var result = await RequestValidation(request.ETaxNo, DeliveryType.Sms);
            if (!result.IsValidRequest)
                return false;

            // Details are sent one after another, and the bool that SendSmsProcessing returns for
            // each is ignored.
            foreach (var jobTaskDetail in jobTaskDetails)
                await SendSmsProcessing(request.ETaxNo, result.JobOrderNo, jobTaskDetail, result.Product, result.Company, result.SmsTemplateContent, result.SenderName);

            // The count is every loaded detail, including ones whose sends failed or were skipped.
            return await eDocService.UpdateTaskQty(result.JobOrderNo, jobTaskDetails.Count, DeliveryType.Sms.ToString());
        }

        /// <summary>
        /// Sends a single document. The delivery type is SmsResend when a resend request id is
        /// present.
        /// </summary>
        public async Task<bool> Handle(ProcessTaskScheduleSmsDeliveryCommand request, CancellationToken cancellationToken)
        {
            if (!request.IsValid())
            {
                NotifyValidationErrors(request);
                return false;
            }
            loggingService.Log("Send SMS", new { request.ETaxNo, request.DocumentNo, request.OverrideTelNo, request.ResendRequestId });

            // The document is looked up by the task number and document number together.
            var jobTaskDetail = await jobTaskDetailRepository.GetByKey(request.ETaxNo, request.DocumentNo);
            if (jobTaskDetail == null)
            {
                await Bus.RaiseEvent(new StoredEvent(Constants.EventMessageTypeSms, EventTypes.Info, "No task detail to send", request.ETaxNo));
                return false;
            }

            // Check if Telephone no is null
            if (string.IsNullOrEmpty(jobTaskDetail.SmstelNo))
            {
                // This case is reported as a DomainNotification instead of a StoredEvent like the
                // other lookup failures.
                await Bus.RaiseEvent(new DomainNotification("ProcessTaskScheduleSmsDeliveryCommand", "No SmsTelNo"));
                return false;
            }

            // The detail is marked as SMS delivery and Update is called before RequestValidation,
            // so this happens even when validation later fails.
            jobTaskDetail.SetDeliveryMethod(DocumentDeliveryMethods.Sms);
            jobTaskDetailRepository.Update(jobTaskDetail);

            // A resend uses its own delivery type, so RequestValidation creates or finds a
            // separate daily eDoc task for resends.
            DeliveryType deliveryType = request.ResendRequestId.HasValue ? DeliveryType.SmsResend : DeliveryType.Sms;
            var result = await RequestValidation(request.ETaxNo, deliveryType);
            if (!result.IsValidRequest)
                return false;

            // The && short-circuits: the quantity is updated only when SendSmsProcessing returned
            // true, and it is always recorded under DeliveryType.Sms.
            return await SendSmsProcessing(request.ETaxNo, result.JobOrderNo, jobTaskDetail, result.Product, result.Company, result.SmsTemplateContent, result.SenderName, request.OverrideTelNo, request.ResendRequestId, request.NewPassword) &&
                   await eDocService.UpdateTaskQty(result.JobOrderNo, 1, DeliveryType.Sms.ToString());
        }

        /// <summary>
        /// Stops at the first missing piece of setup (job task, cycle task, company hash key,
        /// product, SMS template, sender) and raises an event naming it. Only a full result has
        /// IsValidRequest set to true.
        /// </summary>
        private async Task<ProcessTaskSmsValidationResult> RequestValidation(string eTaxNo, DeliveryType deliveryType = DeliveryType.Sms)
        {
            // Every early return hands back this result with IsValidRequest false and no other
            // values filled in.
            var result = new ProcessTaskSmsValidationResult { IsValidRequest = false };

            var jobTask = jobTaskRepository.GetById(eTaxNo);
            if (jobTask == null)
            {
                await Bus.RaiseEvent(new StoredEvent(Constants.EventMessageTypeSms, EventTypes.Info, "JobTask not found", eTaxNo));
                return result;
            }

            // The cycle is today's date, so the eDoc task is keyed by company, product, template,
            // day and delivery type; creation must succeed before the task can be read back.
            var cycle = ZonedDateTimeHelper.Now.Date;
            if (!await eDocService.CreateTaskByCustomerProductCycle(jobTask.CompanyCode, jobTask.ProductCode, jobTask.TemplateNo, cycle, deliveryType))
            {
                await Bus.RaiseEvent(new StoredEvent(Constants.EventMessageTypeSms, EventTypes.Error, "eDocTask create fail", eTaxNo));
                return result;
            }

            var eDocTask = await eDocService.GetTaskByCustomerProductCycle(jobTask.CompanyCode, jobTask.ProductCode, jobTask.TemplateNo, cycle, deliveryType);
            if (eDocTask == null)
            {
                await Bus.RaiseEvent(new StoredEvent(Constants.EventMessageTypeSms, EventTypes.Error, "Get eDocTask fail", eTaxNo));
                return result;
            }

            var company = await companyRepository.GetByCompanyCode(jobTask.CompanyCode);
            // Covers both a missing company and a null hash key. An empty hash key passes here,
            // but GetShortenKey then returns null and no link is built.
            if (company?.HashKey == null)
            {
                await Bus.RaiseEvent(new StoredEvent(Constants.EventMessageTypeSms, EventTypes.Error, "No hash key configured", eTaxNo));
                return result;
            }

            var product = await productRepository.GetCompanyProductByKey(jobTask.CompanyCode, jobTask.ProductCode, jobTask.TemplateNo);
            if (product == null)
            {
                await Bus.RaiseEvent(new StoredEvent(Constants.EventMessageTypeSms, EventTypes.Error, "Product Not found", eTaxNo));
                return result;
            }
            // SendSmsProcessing later reads SmstemplateId.Value without a check, which relies on
            // this guard.
            if (!product.SmstemplateId.HasValue)
            {
                await Bus.RaiseEvent(new StoredEvent(Constants.EventMessageTypeSms, EventTypes.Error, "No sms template configured", eTaxNo));
                return result;
            }

            var smsTemplate = await valdaRiaToneService.GetTemplateSms(jobTask.CompanyCode, product.SmstemplateId.Value);
            if (smsTemplate == null)
            {
                await Bus.RaiseEvent(new StoredEvent(Constants.EventMessageTypeSms, EventTypes.Error, "Get sms template fail", eTaxNo));
                return result;
            }
            if (!product.SmsSenderId.HasValue)
            {
                await Bus.RaiseEvent(new StoredEvent(Constants.EventMessageTypeSms, EventTypes.Error, "No sms sender configured", eTaxNo));
                return result;
            }

            var smsSender = await valdaRiaToneService.GetSmsSenderName(jobTask.CompanyCode, product.SmsSenderId.Value);
            if (smsSender == null)
            {
                await Bus.RaiseEvent(new StoredEvent(Constants.EventMessageTypeSms, EventTypes.Error, "Get sms sender fail", eTaxNo));
                return result;
            }

            // Sets the eDoc task's job order number on the job task before the result is built.
            await Bus.SendCommand(new SetJobTaskJobOrderNoCommand(eTaxNo, eDocTask.JobOrderNo));

            return new ProcessTaskSmsValidationResult
            {
                IsValidRequest = true,
                JobOrderNo = jobTask.JobOrderNo,
                Company = company,
                Product = product,
                SmsTemplateContent = smsTemplate.TemplateContent,
                SenderName = smsSender.SenderName,
            };
        }

        /// <summary>
        /// Returns false if the PDF cannot be found or any message send reports failure. Numbers
        /// whose delivery report command fails are skipped and do not change the result.
        /// </summary>
        private async Task<bool> SendSmsProcessing(string eTaxNo, string jobOrderNo, JobTaskDetail jobTaskDetail, Product product, Company company, string smsTemplateContent, string senderName, string overrideTelNo = null, int? resendRequestId = null, string newPassword = null)
        {
            // The name format falls back from product to company to "{{Name}}". The check below also
            // catches an empty string from either level.
            var pdfNameFormat = product.PdfNameFormat ?? company.PdfNameFormat ?? "{{Name}}";
            // Unlike the name format, the sub-domain has no default and may stay null.
            var subDomain = product.SubDomain ?? company.SubDomain;
            pdfNameFormat = string.IsNullOrEmpty(pdfNameFormat) ? "{{Name}}" : pdfNameFormat;

            // Get DocOne pdf file
            DocOneFile docOneFile = await Policy
                .HandleResult<DocOneFile>(it => it is null)
                .RetryAsync(1, async (result, retryCount) =>
                {
                    // Runs only when the first fetch returned null; the fetch is then tried once
                    // more, so GetDocOneFileAsync is called at most twice.
                    await Bus.SendCommand(new FixMissingDocOneFileCommand(eTaxNo, jobTaskDetail.DocumentNo));
                })
                .ExecuteAsync(() => docOneService.GetDocOneFileAsync(jobTaskDetail, pdfNameFormat, company.CompanyCode));

            // Still null after the repair command and the single retry.
            if (docOneFile is null)
            {
                await Bus.RaiseEvent(new StoredEvent(Constants.EventMessageTypeSms, EventTypes.Error, "Get DocOne file fail", eTaxNo));
                return false;
            }

            // Does nothing unless a new password was given, which only the single-document handler
            // passes.
            await EnsureDoconeEncrypted(jobTaskDetail, docOneFile, newPassword);
            ClearNotification();

            // A conversation id is made once and stored on the detail by command, so later sends
            // of the same document reuse it.
            var conversationId = jobTaskDetail.ConversationId;
            if (string.IsNullOrEmpty(conversationId))
            {
                conversationId = transferRepository.GenerateConversationId(jobTaskDetail.SellerTaxNo);
                await Bus.SendCommand(new SetJobTaskDetailConversationIdCommand(eTaxNo, conversationId, jobTaskDetail.DocumentNo));
            }

            var eDocTaskDetailViewModel = mapper.Map<EDocTaskDetailViewModel>(jobTaskDetail);
            eDocTaskDetailViewModel.ProductName = product.ProductName;
            eDocTaskDetailViewModel.DocumentName = eDocService.GetDocumentName(eDocTaskDetailViewModel.DocumentType);
            eDocTaskDetailViewModel.DocumentNameEn = eDocService.GetDocumentNameEN(eDocTaskDetailViewModel.DocumentType);
            // Nulled so the @EmailAddress1 placeholder is removed from the SMS text, since
            // StringBuilder.Replace with a null value deletes the match.
            eDocTaskDetailViewModel.EmailAddress1 = null;
            // The override number wins over the stored one, both in the eDoc record and in the
            // list of numbers below.
            eDocTaskDetailViewModel.TelephoneNumber = overrideTelNo ?? jobTaskDetail.SmstelNo;
            if (resendRequestId.HasValue)
            {
                // On a resend, the eDoc task detail and the @DocumentNo placeholder show the
                // resend id. The delivery report and the message send still use the real document
                // number.
                eDocTaskDetailViewModel.DocumentNo = resendRequestId.ToString();
            }

            // Insert task detail
            await Bus.SendCommand(new AddEDocTaskDetailCommand(jobOrderNo, product.SmstemplateId.Value, DeliveryType.Sms, new() { eDocTaskDetailViewModel }));

            // The number field may hold several comma-separated numbers. For example, "0812,0812,"
            // becomes "0812" plus an empty entry, and the loop below skips the empty one.
            var telNos = (overrideTelNo ?? jobTaskDetail.SmstelNo)
                                                    ?.ToLower()
                                                    .Split(",")
                                                    .Distinct()
                                                    .ToArray() ?? Array.Empty<string>();
            // Every number gets its own report and message; the result is true only when each
            // message was sent.
            var isSent = true;
            // Duplicates are removed by exact text after lower-casing, so the same number written
            // with extra spaces counts as a different entry.
            foreach (var telNo in telNos.Where(it => !string.IsNullOrEmpty(it)))
            {
                // An invalid number is not skipped: it still gets a report with a reject reason,
                // and SendMessage is called with isValidTelno false.
                var isValidTelno = SmsFormatValidation.Validate(telNo);

                var rejectReason = isValidTelno ? null : "Sms format invalid";

                // When the report cannot be added, that number gets no message and isSent is left
                // unchanged.
                if (!await Bus.SendCommand(new AddSmsDeliveryReportCommand(eTaxNo, jobTaskDetail.DocumentNo, telNo, isValidTelno, rejectReason, jobOrderNo, resendRequestId)))
                {
                    continue;
                }

                // The template is filled again for each number, so the shortener is called once
                // per number.
                var smsContent = await PasteValuesToTemplate(new StringBuilder(smsTemplateContent), eDocTaskDetailViewModel, subDomain, docOneFile.DocId, company, company.HashKey);

                // Send SMS
                isSent &= await smsService.SendMessage(isValidTelno, jobOrderNo, jobTaskDetail.DocumentNo, conversationId, telNo, senderName, smsContent);
            }

            // True also when no non-empty number was present, because the loop never ran.
            return isSent;
        }

        /// <summary>
        /// Re encrypt file and backup
        /// </summary>
        private async Task EnsureDoconeEncrypted(JobTaskDetail jobTaskDetail, DocOneFile docOneFile, string newPassword)
        {
            // Without a new password the stored PDF is left as it is.
            if (string.IsNullOrEmpty(newPassword))
            {
                return;
            }

            // Check if the file exists
            var docOneFilePath = docOneService.GetPathFile(docOneFile);
            // If the PDF file is missing there is nothing to encrypt or back up.
            if (!await fileService.ExistsAsync(docOneFilePath))
            {
                return;
            }

            byte[]? encryptedPdf = null;
            // Always true here, because the empty case has already returned above.
            if (!string.IsNullOrEmpty(newPassword))
            {
                var directory = Path.GetDirectoryName(docOneFilePath);
                // For a file named INV01.pdf the backup path is INV01.original.pdf in the same
                // folder.
                var fileName = Path.GetFileNameWithoutExtension(docOneFilePath) + ".original.pdf";
                var oriPath = Path.Combine(directory, fileName);

                // The owner password is the e-tax number followed by the new password, for example
                // "ET001" + "abc" gives "ET001abc".
                encryptedPdf = TryEncrypt(docOneFilePath, newPassword, jobTaskDetail.EtaxNo + newPassword);
                // The backup is copied from the file as it is before the write below, with
                // overWrite false and the source kept.
                if (encryptedPdf != null)
                {
                    /// Backup first file
                    await fileService.CopyAsync(docOneFilePath, oriPath, overWrite: false, deleteSource: false);
                }
                else if (await fileService.ExistsAsync(oriPath))
                {
                    // When encrypting the current file fails, the backup copy is encrypted
                    // instead, if one exists.
                    encryptedPdf = TryEncrypt(oriPath, newPassword, jobTaskDetail.EtaxNo + newPassword);
                }
            }

            // Save file
            Directory.CreateDirectory(Path.GetDirectoryName(docOneFilePath));

            // If neither attempt produced bytes, the file on disk is left unchanged.
            if (encryptedPdf != null)
            {
                await fileService.WriteAllBytesAsync(docOneFilePath, encryptedPdf);
            }
        }

        /// <summary>
        /// Any exception from the encrypter becomes null, which EnsureDoconeEncrypted reads as
        /// "encryption failed".
        /// </summary>
        private byte[]? TryEncrypt(string filePath, string newPassword, string ownerPassword)
        {
            try
            {
                return pdfEncrypter.Encrypt(filePath: filePath, userPassword: newPassword, ownerPassword: ownerPassword);
            }
            catch
            {
                return null;
            }
        }

        private async Task<string> PasteValuesToTemplate(StringBuilder content, EDocTaskDetailViewModel data, string subDomain, int docId, Company company, string hashKey)
        {
            // The TH tokens are formatted with the Thai culture from CultureInfoHelper and the EN
            // tokens with the English one; trade dates use DateDocument and cycle dates use
            // DateCreated.
            var usFormat = CultureInfoHelper.CultureInfoEN;
            var thFormat = CultureInfoHelper.CultureInfoTH;
            // The key is computed first, because the two link placeholders at the end depend on
            // it.
            var shortenKey = await GetShortenKey(data.DateCreated, subDomain, docId, company.CompanyCode, hashKey);

            content.Replace("@AccountNo", data.AccountNo);

            content.Replace("@AccountName", data.AccountName);
            content.Replace("@DocumentNo", data.DocumentNo);

            content.Replace("@DocumentNameEN", data.DocumentNameEn);

            content.Replace("@BuyerNo", data.BuyerNo);
            content.Replace("@CompanyName", company.CompanyName);
            content.Replace("@FileName", data.FileName);
            content.Replace("@TelephoneNumber", data.TelephoneNumber);
            content.Replace("@EmailAddress1", data.EmailAddress1);
            content.Replace("@EmailAddress2", data.EmailAddress2);

            content.Replace("@TradeDateFullMonthYearTH", data.DateDocument.ToString("MMMM yyyy", thFormat));
            content.Replace("@TradeDateFullMonthYearEN", data.DateDocument.ToString("MMMM yyyy", usFormat));

            content.Replace("@TradeDateShortMonthYearTH", data.DateDocument.ToString("MMM yyyy", thFormat));
            content.Replace("@TradeDateShortMonthYearEN", data.DateDocument.ToString("MMM yyyy", usFormat));

            content.Replace("@TradeDateMonthYearTH", data.DateDocument.ToString("MM/yyyy", thFormat));
            content.Replace("@TradeDateMonthYearEN", data.DateDocument.ToString("MM/yyyy", usFormat));

            content.Replace("@TradeDateFullTH", data.DateDocument.ToString("dd MMMM yyyy", thFormat));
            content.Replace("@TradeDateFullEN", data.DateDocument.ToString("dd MMMM yyyy", usFormat));

            content.Replace("@TradeDateShortTH", data.DateDocument.ToString("dd MMM yyyy", thFormat));
            content.Replace("@TradeDateShortEN", data.DateDocument.ToString("dd MMM yyyy", usFormat));

            content.Replace("@TradeDateTH", data.DateDocument.ToString("dd/MM/yyyy", thFormat));
            // Must follow @TradeDateTH. Otherwise "@TradeDateTH" would become the dd/MM/yyyy date
            // followed by a stray "TH".
            content.Replace("@TradeDate", data.DateDocument.ToString("dd/MM/yyyy", usFormat));

            content.Replace("@CycleFullMonthYearTH", data.DateCreated.ToString("MMMM yyyy", thFormat));
            content.Replace("@CycleFullMonthYearEN", data.DateCreated.ToString("MMMM yyyy", usFormat));

            content.Replace("@CycleShortMonthYearTH", data.DateCreated.ToString("MMM yyyy", thFormat));
            content.Replace("@CycleShortMonthYearEN", data.DateCreated.ToString("MMM yyyy", usFormat));

            content.Replace("@CycleMonthYearTH", data.DateCreated.ToString("MM/yyyy", thFormat));
            content.Replace("@CycleMonthYearEN", data.DateCreated.ToString("MM/yyyy", usFormat));

            content.Replace("@CycleFullTH", data.DateCreated.ToString("dd MMMM yyyy", thFormat));
            content.Replace("@CycleFullEN", data.DateCreated.ToString("dd MMMM yyyy", usFormat));

            content.Replace("@CycleShortTH", data.DateCreated.ToString("dd MMM yyyy", thFormat));
            content.Replace("@CycleShortEN", data.DateCreated.ToString("dd MMM yyyy", usFormat));

            content.Replace("@CycleTH", data.DateCreated.ToString("dd/MM/yyyy", thFormat));
            // Must follow every longer @Cycle token, for the same reason as @TradeDate.
            content.Replace("@Cycle", data.DateCreated.ToString("dd/MM/yyyy", usFormat));

            content.Replace("@FullMonthTH", data.DateCreated.ToString("MMMM", thFormat));
            content.Replace("@FullMonthEN", data.DateCreated.ToString("MMMM", usFormat));

            content.Replace("@ShortMonthTH", data.DateCreated.ToString("MMM", thFormat));
            content.Replace("@ShortMonthEN", data.DateCreated.ToString("MMM", usFormat));

            // The month number is not padded, so March gives "3", not "03".
            content.Replace("@Month", data.DateCreated.Month.ToString());

            // With no key, {AccountHash} and @DocumentShortenUri stay in the message as literal
            // text.
            if (!string.IsNullOrEmpty(shortenKey))
            {
                content.Replace("{AccountHash}", shortenKey);
                // The link is the configured shortener endpoint, a slash, then the key; for key
                // "abC12" it ends in "/abC12".
                content.Replace("@DocumentShortenUri", $"{AppSettings.GofiveShortenUrl.ShortenUrlEndpoint}/{shortenKey}");
            }

            return content.ToString();
        }

        /// <summary>
        /// generate shorten url key from account hash
        /// </summary>
        /// <param name="dateCreated"></param>
        /// <param name="subDomain"></param>
        /// <param name="docId"></param>
        /// <param name="companyCode"></param>
        /// <param name="hashKey"></param>
        /// <returns></returns>
        private async Task<string> GetShortenKey(DateTime dateCreated, string subDomain, int docId, string companyCode, string hashKey)
        {
            // With no doc id or no hash key, no link can be built. Returning null leaves the link
            // placeholders untouched (see PasteValuesToTemplate).
            if (docId == 0 || string.IsNullOrEmpty(hashKey))
            {
                return null;
            }

            // Removing the first two characters of yyyyMMdd leaves a six-digit yyMMdd string.
            var cleanDate = dateCreated.ToString("yyyyMMdd", CultureInfoHelper.CultureInfoEN).Substring(2);
            // Company code, short date and doc id are joined without separators, for example "C01"
            // + yyMMdd + "42".
            var rawData = $"{companyCode}{cleanDate}{docId}";
            var accountHash = rawData.EncryptString(hashKey);
            var doconeUrl = AppSettings.CreateValdaRiaDocOneEndpoint(subDomain, accountHash);
            // The alias joins the sub-domain and doc id, for example "shop-42"; a null sub-domain
            // gives "-42".
            var alias = $"{subDomain}-{docId}";
            var shortenUrl = await shortenUrlService.GenerateShortenUrl(doconeUrl, alias);

            // If the shortener returns nothing, the raw encrypted hash is used as the key.
            // Otherwise only the path part of the short URL is kept, so PasteValuesToTemplate can append it to
            // the configured shortener endpoint.
            return string.IsNullOrEmpty(shortenUrl)
                ? accountHash
                : new Uri(shortenUrl)
                    .GetComponents(UriComponents.Path, UriFormat.UriEscaped);
        }
    }
}
