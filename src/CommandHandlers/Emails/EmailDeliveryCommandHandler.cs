/*
 * Handles three MediatR commands that send tax document emails and record them against an eDoc
 * task. The batch and single-document handlers both call RequestValidation. It resolves the job
 * task, creates or finds an email eDoc task for the job task's company, product, template and
 * creation day, and links that job order number to the job task. It also decides whether to send
 * through the default buyer-send service or through a custom template. Custom-template sends go
 * through one of two SendEmailProcessing overloads, which register an eDoc task detail, publish
 * file-copy integration events and add email delivery reports; afterwards the handler adds the
 * sent count to the eDoc task through UpdateTaskQty. The retry handler stands apart: it pages
 * through delivery reports due for retry and resends each document, in up to three attempts.
 */
using AutoMapper;
using valdaRia.Core.Domain.Commands;
using valdaRia.Core.Domain.Helpers;
using valdaRia.Core.Domain.Interfaces;
using valdaRia.Core.Domain.Models;
using valdaRia.Domain.Core.Bus;
using valdaRia.Domain.Core.Enums;
using valdaRia.Domain.Core.Events;
using valdaRia.Domain.Core.Interfaces;
using valdaRia.Domain.Core.Models;
using valdaRia.Domain.Core.Notifications;
using valdaRia.Delivery.Domain.Commands.EDocs;
using valdaRia.Delivery.Domain.Commands.Emails;
using valdaRia.Delivery.Domain.Interfaces;
using valdaRia.Delivery.Domain.ViewModels;
using EventBus.Abstractions;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Microsoft.Extensions.Logging;
using valdaRia.Delivery.Domain.IntegrationEvents;
using ZonedDateTime;

namespace valdaRia.Delivery.Domain.CommandHandlers.Emails
{
    /// <summary>
    /// Bus, NotifyValidationErrors and ClearNotification come from DeliveryCommandHandler, which is
    /// given the unit of work, bus and notification handler by the constructor.
    /// </summary>
    public class EmailDeliveryCommandHandler :
         DeliveryCommandHandler,
        IRequestHandler<ProcessTaskScheduleEmailDeliveryCommand, bool>,
        IRequestHandler<ProcessTaskEmailDeliveryCommand, bool>,
        IRequestHandler<ProcessTaskRetryEmailDeliveryCommand, bool>
    {
        private readonly IMapper mapper;
        private readonly IJobTaskRepository jobTaskRepository;
        private readonly IJobTaskDetailRepository jobTaskDetailRepository;
        private readonly IProductRepository productRepository;
        private readonly IEDocService eDocService;
        private readonly ICompanyRepository companyRepository;
        private readonly ITransferRepository transferRepository;
        private readonly IEventBus eventBus;
        private readonly IOptionsSnapshot<AppSettings> appSettingsOptions;
        private readonly IJobTaskDetailService jobTaskDetailService;
        private readonly ICompanyProfileRepository companyProfileRepository;
        private readonly ILoggingService loggingService;
        private readonly IEmailDeliveryReportRepository _emailDeliveryReportRepository;
        private readonly ILogger<EmailDeliveryCommandHandler> _logger;
        /// <summary>
        /// Only the retry handler uses this; it opens a new scope per attempt and resolves its own
        /// report repository and job task detail service from it.
        /// </summary>
        private readonly IServiceScopeFactory _serviceScopeFactory;

        /// <summary>
        /// Reads the snapshot's Value on each access, so every send builds its root path from the
        /// settings bound for the current scope.
        /// </summary>
        private AppSettings AppSettings => appSettingsOptions.Value;

        public EmailDeliveryCommandHandler(
            IUnitOfWork uow,
            IMediatorHandler bus,
            IDomainNotificationHandler notifications,
            IJobTaskRepository jobTaskRepository,
            IJobTaskDetailRepository jobTaskDetailRepository,
            IProductRepository productRepository,
            IMapper mapper,
            IEDocService eDocService,
            IEventBus eventBus,
            ICompanyRepository companyRepository,
            IOptionsSnapshot<AppSettings> appSettingsOptions,
            ITransferRepository transferRepository,
            IJobTaskDetailService jobTaskDetailService,
            ICompanyProfileRepository companyProfileRepository,
            ILoggingService loggingService,
            IEmailDeliveryReportRepository emailDeliveryReportRepository,
            ILogger<EmailDeliveryCommandHandler> logger,
            IServiceScopeFactory serviceScopeFactory)
            : base(uow, bus, notifications)
        {
            this.jobTaskRepository = jobTaskRepository;
            this.jobTaskDetailRepository = jobTaskDetailRepository;
            this.productRepository = productRepository;
            this.mapper = mapper;
            this.eDocService = eDocService;
            this.eventBus = eventBus;
            this.companyRepository = companyRepository;
            this.appSettingsOptions = appSettingsOptions;
            this.transferRepository = transferRepository;
            this.jobTaskDetailService = jobTaskDetailService;
            this.companyProfileRepository = companyProfileRepository;
            this.loggingService = loggingService;
            this._emailDeliveryReportRepository = emailDeliveryReportRepository;
            this._logger = logger;
            this._serviceScopeFactory = serviceScopeFactory;
        }

        /// <summary>
        /// Sends every pending detail of one job task and succeeds only if all were sent. For
        /// example, with 5 details and 3 sent, UpdateTaskQty still adds 3 but the handler returns
        /// false; with 0 sent, UpdateTaskQty is never called and the result is false.
        /// </summary>
        public async Task<bool> Handle(ProcessTaskEmailDeliveryCommand request, CancellationToken cancellationToken)
        {
            if (!request.IsValid())
            {
                NotifyValidationErrors(request);
                return false;
            }

            loggingService.Log("Send Email", request);

            var jobTaskDetails = await jobTaskDetailRepository.GetForSendEmailByTaskNo(request.ETaxNo);
            // An empty list is logged as info and counts as success, while the single-document
            // handler returns false when its detail is missing.
            if (!jobTaskDetails.Any())
            {
                await Bus.RaiseEvent(new StoredEvent(
                    Constants.EventMessageTypeEmail, EventTypes.Info, "No task detail to send", request.ETaxNo));

                return true;
            }

            // No documentNo is passed, so a job task that already has a job order number and a
            // CountFile of 1 is rejected as already processed.
            var result = await RequestValidation(request.ETaxNo);
            if (!result.IsValidRequest)
            {
                return false;
            }

            // The number of documents sent, each counted once.
            var sentQty = 0;

            if (result.UseDefaultTemplate)
            {
                // Each document goes through SendDocumentToBuyer with the fixed language "en-GB"
                // and without the cancellation token.
                foreach (var jobTaskDetail in jobTaskDetails)
                {
                    if (await jobTaskDetailService.SendDocumentToBuyer(request.ETaxNo, jobTaskDetail.DocumentNo, "en-GB"))
                    {
                        sentQty++;
                    }
                }
            }
            else
            {
                if (result.Product.CustomDeliverySetting.HasFlag(CustomDeliverySettings.EmailGroupByInvoiceNo))
                {
                    // Details are grouped by BuyerNo and each group becomes one email. A
                    // successful group adds its full size, so 3 documents for one buyer add either
                    // 3 or 0.
                    var jobTaskDetailGroup = jobTaskDetails.GroupBy(it => it.BuyerNo).ToList();
                    foreach (var buyerJobTaskDetails in jobTaskDetailGroup)
                    {
                        if (await SendEmailProcessing(request.ETaxNo, result.JobOrderNo, buyerJobTaskDetails, result.Product,
                            result.Company, result.JobTaskDateCreated))
                        {
                            sentQty += buyerJobTaskDetails.Count();
                        }
                    }
                }
                else
                {
                    foreach (var jobTaskDetail in jobTaskDetails)
                    {
                        if (await SendEmailProcessing(request.ETaxNo, result.JobOrderNo, jobTaskDetail, result.Product, result.Company, result.JobTaskDateCreated))
                        {
                            sentQty++;
                        }
                    }
                }
            }

            // The quantity grows by the documents sent, when there are any; the result is true only
            // when every document was sent.
            return sentQty > 0 && await eDocService.UpdateTaskQty(result.JobOrderNo, sentQty, nameof(Models.Constants.DeliveryType.Email))
                && sentQty == jobTaskDetails.Count;
        }

        /// <summary>
        /// Sends one document identified by ETaxNo and DocumentNo. It counts 1 on the eDoc task
        /// only when the send succeeds and UpdateTaskQty also succeeds.
        /// </summary>
        public async Task<bool> Handle(ProcessTaskScheduleEmailDeliveryCommand request, CancellationToken cancellationToken)
        {
            if (!request.IsValid())
            {
                NotifyValidationErrors(request);
                return false;
            }

            loggingService.Log("Send Email", request);

            var jobTaskDetail = await jobTaskDetailRepository.GetByKey(request.ETaxNo, request.DocumentNo);
            if (jobTaskDetail == null)
            {
                await Bus.RaiseEvent(new StoredEvent(
                    Constants.EventMessageTypeEmail, EventTypes.Info, "No task detail to send", request.ETaxNo));

                return false;
            }

            // Either address is enough to continue, but the custom path below reads only
            // EmailAddress1.
            if (string.IsNullOrEmpty(jobTaskDetail.EmailAddress1) && string.IsNullOrEmpty(jobTaskDetail.EmailAddress2))
            {
                await Bus.RaiseEvent(new DomainNotification("ProcessTaskScheduleSmsDeliveryCommand",
                    "No Email"));
                return false;
            }

            // The delivery method is set and handed to the repository before validation runs, and
            // nothing here reverts it when validation then fails.
            jobTaskDetail.SetDeliveryMethod(DocumentDeliveryMethods.Email);
            jobTaskDetailRepository.Update(jobTaskDetail);
            // With a documentNo, the already-processed check in RequestValidation is skipped, so a
            // single document can be sent for a job task that is already marked processed.
            var result = await RequestValidation(request.ETaxNo, request.DocumentNo);
            if (!result.IsValidRequest)
            {
                return false;
            }

            var isSuccess = false;

            if (result.UseDefaultTemplate)
            {
                // Unlike the batch handler, this passes the request's language and the
                // cancellation token.
                isSuccess = await jobTaskDetailService.SendDocumentToBuyer(request.ETaxNo, request.DocumentNo, request.Language, cancellationToken);
            }
            else
            {
                isSuccess = await SendEmailProcessing(request.ETaxNo, result.JobOrderNo, jobTaskDetail, result.Product, result.Company, result.JobTaskDateCreated);
            }

            return isSuccess && await eDocService.UpdateTaskQty(result.JobOrderNo, 1, nameof(Models.Constants.DeliveryType.Email));
        }

        /// <summary>
        /// Returns a result with IsValidRequest false on every failure path, and a StoredEvent
        /// is raised for each one. A documentNo marks a single-document request.
        /// </summary>
        private async Task<ProcessTaskEmailValidationResult> RequestValidation(string eTaxNo, string documentNo = null)
        {
            // Every early return hands back this object with IsValidRequest false and the other
            // properties unset.
            var result = new ProcessTaskEmailValidationResult { IsValidRequest = false };

            var jobTask = await jobTaskRepository.GetByIdAsync(eTaxNo);
            if (jobTask == null)
            {
                await Bus.RaiseEvent(new StoredEvent(
                    Constants.EventMessageTypeEmail, EventTypes.Info, "JobTask not found", eTaxNo));
                return result;
            }

            if (jobTask.JobOrderNo is not null && jobTask.CountFile == 1 && documentNo == null)
            {
                await Bus.RaiseEvent(new StoredEvent(
                    Constants.EventMessageTypeEmail, EventTypes.Info, "JobTask already processed", eTaxNo));
                return result;
            }

            // Only the date part is used, so all job tasks created on the same day with the same
            // company, product and template look up the same eDoc task.
            var cycle = jobTask.DateCreated.Date;
            // A new email task is created when the job task has no job order yet, or when its job
            // order is not of the Email type; a failed create ends with a ClientError event.
            if (jobTask.JobOrderNo == null || !await eDocService.IsMatchTaskTypeId(jobTask.JobOrderNo, Models.Constants.DeliveryType.Email))
            {
                if (!await eDocService.CreateTaskByCustomerProductCycle(jobTask.CompanyCode, jobTask.ProductCode, jobTask.TemplateNo, cycle, Models.Constants.DeliveryType.Email))
                {
                    await Bus.RaiseEvent(new StoredEvent(
                        Constants.EventMessageTypeEmail, EventTypes.ClientError, "eDocTask create fail", eTaxNo));
                    return result;
                }
            }

            // The task is fetched in both cases, and its JobOrderNo is the one used from here on,
            // not jobTask.JobOrderNo.
            var eDocTask = await eDocService.GetTaskByCustomerProductCycle(jobTask.CompanyCode, jobTask.ProductCode, jobTask.TemplateNo, cycle, Models.Constants.DeliveryType.Email);
            if (eDocTask == null)
            {
                await Bus.RaiseEvent(new StoredEvent(
                    Constants.EventMessageTypeEmail, EventTypes.ClientError, "Get eDocTask fail", eTaxNo));
                return result;
            }

            var company = await companyRepository.GetByCompanyCode(jobTask.CompanyCode);
            var product = await productRepository.GetCompanyProductByKey(jobTask.CompanyCode, jobTask.ProductCode, jobTask.TemplateNo);

            // An empty or null CompanyProfileCode falls back to the company code.
            var companyProfileCode = string.IsNullOrEmpty(jobTask.CompanyProfileCode) ? jobTask.CompanyCode : jobTask.CompanyProfileCode;
            var companyProfiles = await companyProfileRepository.GetByCompanyCode(companyProfileCode);
            // Takes the first profile whose IsUseCustomTemplate is null or false; a null profile
            // list gives a null profile.
            var companyProfile = companyProfiles?.FirstOrDefault(c => c.IsUseCustomTemplate == null || c.IsUseCustomTemplate == false);

            // Example: with no matching profile and a product whose EmailTemplateId is null or 0,
            // the no-template event is raised and validation fails.
            if (ShouldRaiseNoTemplateConfiguredEvent(product, companyProfile))
            {
                await RaiseNoTemplateConfiguredEvent(jobTask.EtaxNo);
                return result;
            }

            // The job order number is sent to the job task before any email goes out, so it stays
            // set even if every send later fails.
            await Bus.SendCommand(new SetJobTaskJobOrderNoCommand(jobTask.EtaxNo, eDocTask.JobOrderNo));

            // The profile chosen above never has IsUseCustomTemplate true, so a found profile
            // makes UseDefaultTemplate true. With no profile, the check above only lets a product
            // with EmailTemplateId above 0 through, so UseDefaultTemplate is false and custom
            // sends can read EmailTemplateId.Value.
            return new ProcessTaskEmailValidationResult
            {
                IsValidRequest = true,
                JobOrderNo = eDocTask.JobOrderNo,
                Company = company,
                Product = product,
                JobTaskDateCreated = jobTask.DateCreated,
                UseDefaultTemplate = (companyProfile != null && companyProfile.IsUseCustomTemplate != true) || product.EmailTemplateId == null
            };
        }

        /// <summary>
        /// Registers one document as an eDoc task detail and publishes its file copy. The result
        /// comes only from the delivery reports: it is true when at least one report command for an
        /// EmailAddress1 entry succeeded, whatever the add returned.
        /// </summary>
        private async Task<bool> SendEmailProcessing(string eTaxNo, string jobOrderNo, JobTaskDetail jobTaskDetail, Product product, Company company, DateTime jobTaskDateCreated)
        {
            string basepath = product.BasePath ?? company.BasePath;
            // The product's base path wins over the company's, and the job task's creation date in
            // yyyyMMdd form is passed to CreatePath as the folder segment.
            var root = AppSettings.CreatePath(basepath, jobTaskDateCreated.ToString("yyyyMMdd"));

            // Runs at the start of every send, so in the batch handler it runs once per document
            // or group.
            ClearNotification();

            var conversationId = jobTaskDetail.ConversationId;
            // An existing conversation ID is reused; otherwise one is generated from the seller
            // tax number and stored on the detail with a command before it is used below.
            if (string.IsNullOrEmpty(jobTaskDetail.ConversationId))
            {
                conversationId = transferRepository.GenerateConversationId(jobTaskDetail.SellerTaxNo);

                await Bus.SendCommand(new SetJobTaskDetailConversationIdCommand(eTaxNo, conversationId, jobTaskDetail.DocumentNo));
            }

            var eDocTaskDetail = mapper.Map<EDocTaskDetailViewModel>(jobTaskDetail);
            eDocTaskDetail.ProductName = product.ProductName;
            eDocTaskDetail.DocumentName = eDocService.GetDocumentName(eDocTaskDetail.DocumentType);
            eDocTaskDetail.DocumentNameEn = eDocService.GetDocumentNameEN(eDocTaskDetail.DocumentType);

            // With EmailShowBuyerTaxNo the eDoc row shows the buyer tax number and the real
            // document number. Without it the conversation ID replaces the document number and
            // AccountNo keeps its mapped value.
            if (product.CustomDeliverySetting.HasFlag(CustomDeliverySettings.EmailShowBuyerTaxNo))
            {
                eDocTaskDetail.AccountNo = jobTaskDetail.BuyerTaxNo;
                eDocTaskDetail.DocumentNo = jobTaskDetail.DocumentNo;
            }
            else
            {
                eDocTaskDetail.DocumentNo = conversationId;
            }

            // EmailTemplateId has a value here because the custom path is reached only when
            // validation found no profile and a template ID above 0.
            var added = await Bus.SendCommand(new AddEDocTaskDetailCommand(jobOrderNo, product.EmailTemplateId.Value, Models.Constants.DeliveryType.Email, new List<EDocTaskDetailViewModel>() { eDocTaskDetail }, jobTaskDetail.RefDocumentNo, company.CompanyCode));
            if (added)
            {
                // The product's name format wins over the company's, and "{{Name}}" is used when
                // both are null.
                var customFileName = $"{StringFormatHelper.FormatFileName((product.PdfNameFormat ?? company.PdfNameFormat ?? "{{Name}}"), jobTaskDetail)}.pdf";
                var pdfpath = Path.Combine(root, "PDF", customFileName);

                // The file is copied under the name conversationId.pdf and the event's last
                // argument is true, which the grouped send does not pass.
                await eventBus.PublishAsync(new CopyFileForEDocIntegrationEvent(jobOrderNo,
                    eDocTaskDetail.AccountNo,
                    eDocTaskDetail.DocumentNo,
                    jobTaskDetail.EtaxNo,
                    jobTaskDetail.DocumentNo,
                    pdfpath,
                    $"{conversationId}.pdf", // Save for attachment purpose
                    true));
            }

            var isSuccess = false;

            // Save EmailDeliveryReport.
            if (string.IsNullOrEmpty(jobTaskDetail.EmailAddress1))
            {
                // Without an EmailAddress1 no report is added and the result is false, even when
                // the eDoc detail was added and the copy event was published.
                return isSuccess;
            }

            var emailAddresses = jobTaskDetail.EmailAddress1.ToLower().Split(",").Distinct().ToArray() ?? Array.Empty<string>();
            foreach (var email in emailAddresses)
            {
                if (string.IsNullOrEmpty(email))
                {
                    continue;
                }

                // The bitwise OR keeps true once any report command succeeds, and every remaining
                // address is still sent.
                isSuccess |= await Bus.SendCommand(new AddEmailDeliveryReportCommand(eTaxNo, jobTaskDetail.DocumentNo, email, true, jobOrderNo: jobOrderNo));
            }

            return isSuccess;
        }

        /// <summary>
        /// Sends one email per buyer group. The first detail supplies the mapped fields, the job
        /// task number becomes the document number, and each detail adds one PDF. Returns whether
        /// the eDoc detail was added.
        /// </summary>
        private async Task<bool> SendEmailProcessing(string eTaxNo, string jobOrderNo, IGrouping<string, JobTaskDetail> buyerJobTaskDetails, Product product, Company company, DateTime jobTaskDateCreated)
        {
            string basepath = product.BasePath ?? company.BasePath;
            var root = AppSettings.CreatePath(basepath, jobTaskDateCreated.ToString("yyyyMMdd"));

            ClearNotification();

            // GroupBy never yields an empty group, so First here and Attachments[0] below always
            // find an element.
            var jobTaskDetail = buyerJobTaskDetails.First();

            var eDocTaskDetail = mapper.Map<EDocTaskDetailViewModel>(jobTaskDetail);
            eDocTaskDetail.AccountNo = buyerJobTaskDetails.Key;
            eDocTaskDetail.DocumentNo = eTaxNo;
            eDocTaskDetail.FileName = null;
            eDocTaskDetail.Attachments = new List<string>();

            var pdfNameFormat = product.PdfNameFormat ?? company.PdfNameFormat ?? "{{Name}}";
            foreach (var taskDetail in buyerJobTaskDetails)
            {
                string customFileName = $"{StringFormatHelper.FormatFileName(pdfNameFormat, taskDetail)}.pdf";
                eDocTaskDetail.Attachments.Add(customFileName);
            }

            // Example: names A.pdf, B.pdf and C.pdf give FileName A.pdf and Attachments B.pdf and
            // C.pdf. Remove drops the first match, so a repeated name stays in the list once.
            eDocTaskDetail.FileName = eDocTaskDetail.Attachments[0];
            eDocTaskDetail.Attachments.Remove(eDocTaskDetail.FileName);

            var added = await Bus.SendCommand(new AddEDocTaskDetailCommand(jobOrderNo, product.EmailTemplateId.Value, Models.Constants.DeliveryType.Email, new List<EDocTaskDetailViewModel>() { eDocTaskDetail }, jobTaskDetail.RefDocumentNo, company.CompanyCode));
            foreach (var taskDetail in buyerJobTaskDetails)
            {
                // A report is added for every detail whether or not the add succeeded. Each uses
                // the EmailAddress1 of the view model mapped from the first detail, and its result
                // is ignored.
                await Bus.SendCommand(new AddEmailDeliveryReportCommand(eTaxNo, taskDetail.DocumentNo, eDocTaskDetail.EmailAddress1, true, jobOrderNo: jobOrderNo));
                if (added)
                {
                    var customFileName = $"{StringFormatHelper.FormatFileName(pdfNameFormat, taskDetail)}.pdf";
                    // A stored Pdfpath on the detail wins over the path built from the root folder
                    // and the formatted name.
                    var pdfpath = taskDetail.Pdfpath ?? Path.Combine(root, "PDF", customFileName);

                    // Every copy event carries the first detail's EtaxNo and DocumentNo; only the
                    // source path and file name change per detail.
                    await eventBus.PublishAsync(new CopyFileForEDocIntegrationEvent(jobOrderNo,
                        eDocTaskDetail.AccountNo,
                        eDocTaskDetail.DocumentNo,
                        jobTaskDetail.EtaxNo,
                        jobTaskDetail.DocumentNo,
                        pdfpath,
                        customFileName));
                }
            }

            if (added)
            {
                // Published once, after the copy events for every detail in the group.
                await eventBus.PublishAsync(new FileForEDocCopiedIntegrationEvent(
                    jobOrderNo, eDocTaskDetail.AccountNo, eDocTaskDetail.DocumentNo, eTaxNo, jobTaskDetail.DocumentNo));
            }
            return added;
        }

        /// <summary>
        /// Returns true when neither a product template above 0 nor a suitable profile exists. It
        /// also returns true when the profile uses a custom template but the product has none.
        /// </summary>
        private static bool ShouldRaiseNoTemplateConfiguredEvent(Product product, CompanyProfile companyProfile)
        {
            // The pattern "is not > 0" is true for a null ID as well as for 0 or a negative one.
            bool noProductEmailTemplate = product is null || product.EmailTemplateId is not > 0;
            bool noCompanyProfile = companyProfile is null;
            bool customProfileWithoutTemplate = companyProfile is not null && companyProfile.IsUseCustomTemplate == true && noProductEmailTemplate;

            return (noProductEmailTemplate && noCompanyProfile) || customProfileWithoutTemplate;
        }

        private async Task RaiseNoTemplateConfiguredEvent(string eTaxNo)
        {
            await Bus.RaiseEvent(new StoredEvent(
                Constants.EventMessageTypeEmail, EventTypes.ClientError, "No email template configured", eTaxNo));
        }

        /// <summary>
        /// Resends email deliveries due for retry from the last 30 days. It runs at most three
        /// attempts; each pages through batches of 100 and waits 60 minutes before the next
        /// attempt. A failed attempt waits 30 seconds instead and still counts toward the three.
        /// </summary>
        public async Task<bool> Handle(ProcessTaskRetryEmailDeliveryCommand request, CancellationToken cancellationToken)
        {
            // ใช้ DateTime ธรรมดา (เพราะสิ่งนี้รันทุกชั่วโมง)
            DateTime startDate = ZonedDateTimeHelper.Now.AddDays(-30);
            int batchSize = 100;
            int retryCount = 0; // ติดตามจำนวนรอบที่รัน

            // Both the normal and the failure path add one to retryCount, so the loop ends after
            // three attempts at most.
            while (retryCount < 3 && !cancellationToken.IsCancellationRequested)
            {
                // No try-catch block here. If a Crash happens, this method is terminated. And couldn't retry.
                using var scope = _serviceScopeFactory.CreateScope();
                // The scope is disposed at the end of each outer iteration, so each attempt gets
                // new scoped instances of the repository and the service.
                var emailRepo = scope.ServiceProvider.GetRequiredService<IEmailDeliveryReportRepository>();
                var jobSvc = scope.ServiceProvider.GetRequiredService<IJobTaskDetailService>();

                try
                {
                    bool hasMoreData = true;

                    // ประกาศค่าจมไว้นอก Loop
                    DateTime jobStartTime = ZonedDateTimeHelper.Now;

                    _logger.LogInformation($"Attempt {retryCount} started");

                    while (hasMoreData && !cancellationToken.IsCancellationRequested)
                    {
                        // jobStartTime is fixed once per attempt, so every page in the attempt
                        // uses the same window from startDate to jobStartTime.
                        var reportsToRetry = await emailRepo.GetEmailDeliveriesToRetryAsync(batchSize, startDate, jobStartTime);

                        if (reportsToRetry == null || reportsToRetry.Count == 0)
                        {
                            hasMoreData = false; // หมดงาน วน While นอกเพื่อจบรอบ และจะมารันใหม่ชั่วโมงหน้า
                            break;
                        }

                        foreach (var doc in reportsToRetry)
                        {
                            try
                            {
                                // The send result is ignored; an exception from one document is
                                // logged and the loop moves on to the next.
                                await jobSvc.SendDocumentToBuyer(doc.EtaxNo, doc.DocumentNo, "en-GB");
                            }
                            catch (Exception ex)
                            {
                                _logger.LogError($"Skip Doc {doc.DocumentNo}: {ex.Message}");
                            }
                        }

                        // Check return count
                        // If returned fewer than batchSize, it means we reached the end of the queue.
                        // No need to run another query.
                        if (reportsToRetry.Count < batchSize)
                        {
                            // Example: 250 pending reports come back as pages of 100, 100 and 50,
                            // and the attempt stops after the third page. With exactly 200, a
                            // third query returns nothing and ends it.
                            hasMoreData = false;
                        }
                    } // End of Work Loop

                    retryCount += 1;
                    // หยุดพักข้ามชั่วโมง (Wait 60 min)
                    // Exit while loop after done 3 times
                    if (retryCount < 3)
                    {
                        // If the token is cancelled during the wait, the exception filter below
                        // does not match, so the cancellation exception leaves the method.
                        await Task.Delay(TimeSpan.FromMinutes(60), cancellationToken);
                    }
                }
                catch (Exception ex) when (!cancellationToken.IsCancellationRequested)
                {
                    // A non-cancellation failure at scope or query level ends the current attempt.
                    // The 30-second wait then also leaves the method by exception if the token is
                    // cancelled.
                    _logger.LogError(ex, "Fatal error: Context might be corrupted or disposed.");
                    retryCount += 1;
                    await Task.Delay(TimeSpan.FromSeconds(30), cancellationToken);
                }
            }

            // Reached only when the loop ends without an exception, after three attempts or after
            // cancellation is seen at a loop check.
            return true;
        }
    }
}
