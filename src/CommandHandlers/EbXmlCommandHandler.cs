/*
 * Handles four MediatR commands that send e-tax document XML to the RD gateway. The
 * single-document command loads a job task detail and, if asked, checks the seller's trader
 * registration and whether the document must be re-signed. It then posts the XML file as multipart
 * form data and marks the detail as Transferring. The three batch commands page through waiting
 * details and pass each page to UploadEbXmlAsync. That method publishes one
 * UploadEbXmlIntegrationEvent per detail and returns how many it skipped, and the next page's
 * offset grows by that count. Notifications are cleared before every page, and failures are
 * reported through NotifyError or NotifyValidationErrors.
 */
using System.Data;
using System.Net.Http.Headers;
using AutoMapper;
using EventBus.Abstractions;
using Exceptionless;
using MediatR;
using Microsoft.Data.SqlClient;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Polly;
using Polly.Retry;
using valdaRia.Core.Domain.Events;
using valdaRia.Core.Domain.Helpers;
using valdaRia.Core.Domain.Interfaces;
using valdaRia.Core.Domain.Models;
using valdaRia.Core.Domain.Models.Enums;
using valdaRia.Delivery.Domain.Commands.EbXmls;
using valdaRia.Delivery.Domain.IntegrationEvents;
using valdaRia.Delivery.Domain.Interfaces;
using valdaRia.Delivery.Domain.Interfaces.Docsign;
using TKSLibrary;
using valdaRia.Domain.Core.Bus;
using valdaRia.Domain.Core.Commands;
using valdaRia.Domain.Core.Extensions;
using valdaRia.Domain.Core.Interfaces;
using valdaRia.Domain.Core.Models;
using valdaRia.Domain.Core.Notifications;

namespace valdaRia.Delivery.Domain.CommandHandlers;

public class EbXmlCommandHandler(
    IUnitOfWork uow,
    IMediatorHandler bus,
    IDomainNotificationHandler notifications,
    IDocumentRepository documentRepository,
    IJobTaskDetailRepository jobTaskDetailRepository,
    IJobTaskService jobTaskService,
    IHttpClientFactory httpClientFactory,
    IOptionsSnapshot<AppSettings> appSettingsOptions,
    IJobTaskRepository jobTaskRepository,
    ITraderRegistrationRepository traderRegistrationRepository,
    ITransferRepository transferRepository,
    ILogger<EbXmlCommandHandler> logger,
    IDeliveryService deliveryService,
    ICertificateService certificateService,
    IEventBus eventBus,
    IMapper mapper,
    ICpaSettingService cpaSettingService,
    IJobTaskDetailHistoryService jobTaskDetailHistoryService,
    IJobTaskDetailService jobTaskDetailService,
    ILoggingService loggingService)
    : CommandHandler(uow, bus, notifications),
        IRequestHandler<UploadEbXmlCommand, bool>,
        IRequestHandler<ProcessTaskTransferRdCommand, bool>,
        IRequestHandler<ProcessTaskTransferRdScheduleCommand, bool>,
        IRequestHandler<ProcessTaskTransferRdCustomCommand, bool>
{
    /// <summary>
    /// Prefix used in the batch profile check when a seller has no accepted, active registration,
    /// so a non-empty ConversationId is then compared against this text.
    /// </summary>
    private const string EMPTY = "EMPTY";
    /// <summary>
    /// One named "ebXML" client is created per handler instance and used for every gateway POST.
    /// </summary>
    private readonly HttpClient _httpClient = httpClientFactory.CreateClient("ebXML");

    /// <summary>
    /// Read from the options snapshot on each access; it supplies the fallback gateway endpoint.
    /// </summary>
    private AppSettings AppSettings => appSettingsOptions.Value;

    //upload when job task create 
    //execute manual re-generate xml and upload file
    public async Task<bool> Handle(UploadEbXmlCommand request, CancellationToken cancellationToken)
    {
        // A null or invalid command only produces validation notifications and false; nothing is
        // logged or sent.
        if (request is null || !request.IsValid())
        {
            NotifyValidationErrors(request);
            return false;
        }

        loggingService.Log("Send RD Gateway", request);
        // CheckCertificate is always passed from the request, so the helper's default of true
        // never applies on this path.
        return await UploadEbXmlCommandAsync(
            request.ETaxNo,
            request.DocumentNo,
            request.CheckRegistration,
            request.CheckCertificate,
            cancellationToken);
    }

    public async Task<bool> Handle(ProcessTaskTransferRdCommand request, CancellationToken cancellationToken)
    {
        if (request is null || !request.IsValid())
        {
            NotifyValidationErrors(request);
            return false;
        }

        var jobTask = await jobTaskRepository.GetByIdAsync(request.ETaxNo);
        if (jobTask == null)
        {
            NotifyError(nameof(ProcessTaskTransferRdCommand), "JobTask not found");
            return false;
        }

        // Only details whose DocumentType is in this list can be picked up by the query below.
        var rdSupported = documentRepository.GetDocumentTypeRdSupported();

        var batchSize = request.BatchSize;

        List<JobTaskDetail> taskDetails;
        var skipped = 0;
        // The loop stops after a page shorter than batchSize. With batchSize 100, a full page with
        // 3 skipped gives skipped = 3, and the next query uses Skip(3).Take(100). If that returns
        // 40 rows, they are processed and the loop ends.
        do
        {
            //Clear notification
            ClearNotification();

            // The filter requires RdstatusId to be null, and UploadEbXmlAsync sets it, so each
            // pass of the loop reads documents not yet handled; the ones it skipped keep a null
            // status and are passed over by count, in an order that ties do not change.
            taskDetails = await jobTaskDetailRepository.GetAll().AsNoTracking()
                .Where(w => w.EtaxNo == request.ETaxNo
                            && w.RdstatusId == null
                            && w.StatusId == (int)DocumentStatuses.MappingTemplateSuccessfully
                            && rdSupported.Contains(w.DocumentType)
                            && w.DateAutoSendRd == null)
                .OrderBy(it => it.DateCreated)
                .ThenBy(it => it.DocumentNo)
                .Skip(skipped)
                .Take(batchSize)
                .ToListAsync(cancellationToken);

            // An empty page at any pass ends the handler with false, including a pass that follows
            // full pages that were already uploaded.
            if (!taskDetails.Any())
            {
                NotifyError(nameof(ProcessTaskTransferRdCommand), "JobTaskDetails not found");
                return false;
            }

            // The tracked-free entities are mapped to the delivery shape that UploadEbXmlAsync
            // takes, and the returned skip count becomes the next offset.
            skipped += await UploadEbXmlAsync(mapper.Map<List<JobTaskDetailForRdDelivery>>(taskDetails));
        } while (taskDetails.Count >= batchSize);

        return true;
    }

    public async Task<bool> Handle(ProcessTaskTransferRdScheduleCommand request, CancellationToken cancellationToken)
    {
        if (request is null || !request.IsValid())
        {
            NotifyValidationErrors(request);
            return false;
        }

        // Input must be exactly yyyyMMdd; ParseExact throws a FormatException otherwise.
        var dateBegin = DateTime.ParseExact(request.DateBegin, "yyyyMMdd", CultureInfoHelper.CultureInfoEN)
            .Date;
        // Adding a day and subtracting a millisecond moves the end to 23:59:59.999 of DateEnd, so
        // the whole end day is included.
        var dateEnd = DateTime.ParseExact(request.DateEnd, "yyyyMMdd", CultureInfoHelper.CultureInfoEN)
            .Date
            .AddDays(1)
            .AddMilliseconds(-1);

        var batchSize = request.BatchSize;
        // Only SqlException is retried, up to five more times, with waits of 2^attempt seconds: 2,
        // 4, 8, 16 and 32.
        var retryPolicy = Policy
            .Handle<SqlException>()
            .WaitAndRetryAsync(5, retryAttempt =>
                TimeSpan.FromSeconds(Math.Pow(2, retryAttempt)));
        List<JobTaskDetailForRdDelivery> taskDetails;
        var skipped = 0;
        do
        {
            //Clear notification
            ClearNotification();

            // Each page query is retried on its own, with the current skipped count as its offset.
            taskDetails = await retryPolicy.ExecuteAsync(async () =>
            {
                return await deliveryService.GetJobTaskDetailForRdDelivery(
                    request.CompanyCode,
                    request.ProductCode,
                    request.TemplateNo,
                    dateBegin,
                    dateEnd,
                    batchSize,
                    skipped);
            });


            if (!taskDetails.Any())
            {
                NotifyError(nameof(ProcessTaskTransferRdScheduleCommand), "JobTaskDetails not found");
                return false;
            }

            skipped += await UploadEbXmlAsync(taskDetails);
        } while (taskDetails.Count >= batchSize);

        return true;
    }

    public async Task<bool> Handle(ProcessTaskTransferRdCustomCommand request, CancellationToken cancellationToken)
    {
        if (request is null || !request.IsValid())
        {
            NotifyValidationErrors(request);
            return false;
        }

        // This handler uses a fixed page size of 1000 rather than one from the request.
        var batchSize = 1000;
        var retryPolicy = Policy
            .Handle<SqlException>()
            .WaitAndRetryAsync(5, retryAttempt =>
                TimeSpan.FromSeconds(Math.Pow(2, retryAttempt)));

        List<JobTaskDetailForRdDelivery> taskDetails;
        var skipped = 0;
        do
        {
            //Clear notification
            ClearNotification();

            taskDetails = await retryPolicy.ExecuteAsync(async () =>
            {
                return await deliveryService.GetJobTaskDetailWaitingSendRdCustomAsync(
                    request.CompanyCode,
                    request.DateStart,
                    request.DateEnd,
                    batchSize,
                    skipped);
            });


            if (!taskDetails.Any())
            {
                // Unlike the other batch handlers, an empty page returns false without adding a
                // notification.
                return false;
            }

            skipped += await UploadEbXmlAsync(taskDetails);
        } while (taskDetails.Count >= batchSize);

        return true;
    }

    //uploadd when timer
    private async Task<int> UploadEbXmlAsync(List<JobTaskDetailForRdDelivery> taskDetails)
    {
        var skipped = 0;
        // GetRegisteredTrader runs once per distinct SellerTaxNo, and the value is null when no
        // accepted, active registration exists.
        var registeredTraders = taskDetails
            .GroupBy(b => b.SellerTaxNo)
            .ToDictionary(
                k => k.Key,
                v => GetRegisteredTrader(v.Key));

        foreach (var detail in taskDetails)
        {
            // A detail with a null or empty ConversationId is never skipped.
            if (!string.IsNullOrEmpty(detail.ConversationId))
            {
                // A detail whose ConversationId does not start with the seller's profile code is
                // skipped. With no accepted, active registration the prefix is "EMPTY", so any
                // non-empty ConversationId not starting with that text is skipped as well, and
                // counted, so that the caller's next batch passes over it.
                if (!detail.ConversationId?.StartsWith(registeredTraders[detail.SellerTaxNo]?.ProfileCode ?? EMPTY) ??
                    false)
                {
                    skipped++;
                    continue;
                }
            }

            // The file is not sent here; the upload is published as an integration event for each
            // detail that passes the check.
            await eventBus.PublishAsync(
                new UploadEbXmlIntegrationEvent(detail.EtaxNo, detail.DocumentNo, false, true));
            // The entity is reloaded by key so that the status change is made on a tracked row
            // rather than on the mapped copy.
            var entity = await jobTaskDetailRepository.GetByKey(detail.EtaxNo, detail.DocumentNo);
            // Setting a non-null status removes the row from the repository query's RdstatusId ==
            // null filter on the next pass.
            entity.RdstatusId = (int)TransferRdStatus.Transferring;
            jobTaskDetailRepository.Update(entity);
        }

        // One commit saves the status of the whole page; the events were already published before
        // it.
        await Commit();
        return skipped;
    }

    //upload when job task create &
    //execute manual re-generate xml and upload file
    private async Task<bool> UploadEbXmlCommandAsync(string eTaxNo, string documentNo, bool checkRegistration,
        bool checkCertificate = true, CancellationToken cancellationToken = default)
    {
        logger.LogTrace("Executing {EventName} with {Id} {DocumentNo} {CheckRegistration}", nameof(UploadEbXmlCommandAsync), eTaxNo, documentNo, checkRegistration);

        logger.LogInformation($"[UploadEbXmlCommandAsync] EtaxNo: {eTaxNo}, DocumentNo: {documentNo}");

        //get Job Task Detail
        var taskDetail = await jobTaskDetailRepository.GetByKey(eTaxNo, documentNo);
        // A missing detail is reported and ends the upload before any registration or certificate
        // check.
        if (taskDetail == null)
        {
            logger.LogTrace("Validating {EventName} with {Id} got '{Error}'", nameof(UploadEbXmlCommandAsync), eTaxNo, "Job Task not found");
            NotifyError(nameof(UploadEbXmlCommand), "Job Task not found");
            return false;
        }

        //check registration
        if (checkRegistration)
        {
            // The lookup uses only the first 13 characters of SellerTaxNo.
            var registeredTrader = GetRegisteredTrader(taskDetail.SellerTaxNo);
            if (registeredTrader == null)
            {
                NotifyError(nameof(UploadEbXmlCommand),
                    $"Trader registration not found for '{taskDetail.SellerTaxNo}'");
                logger.LogTrace("Validating {EventName} with {Id} got '{Error}'", nameof(UploadEbXmlCommandAsync), eTaxNo, $"Trader registration not found for '{taskDetail.SellerTaxNo}'");
                return false;
            }

            // A null ConversationId passes, because one is generated further down. An existing one
            // must begin with the trader's ProfileCode; an empty string fails unless ProfileCode
            // is empty.
            if (taskDetail.ConversationId != null && !taskDetail.ConversationId.StartsWith(registeredTrader.ProfileCode))
            {
                NotifyError(nameof(UploadEbXmlCommand), $"Invalid profile '{taskDetail.SellerTaxNo}'");
                logger.LogTrace("Validating {EventName} with {Id} got '{Error}'", nameof(UploadEbXmlCommandAsync), eTaxNo, $"Invalid profile '{taskDetail.SellerTaxNo}'");
                return false;
            }
        }

        // Hsm
        if (checkCertificate && await ResignIfNeedAsync(taskDetail))
        {
            // When a re-sign event was published, the method returns true without sending the file
            // or changing the status here.
            return true;
        }

        //get document type
        var document = await documentRepository.GetByIdAsync(taskDetail.DocumentType);
        // A document type without an EbXmlSymbol cannot be sent, since that symbol fills the
        // "type" form field.
        if (string.IsNullOrEmpty(document.EbXmlSymbol))
        {
            NotifyError(nameof(UploadEbXmlCommand), $"Document Type '{document.DocumentCode}' not support");
            logger.LogTrace("Validating {EventName} with {Id} got '{Error}'", nameof(UploadEbXmlCommandAsync), eTaxNo, $"Document Type '{document.DocumentCode}' not support");
            return false;
        }

        if (string.IsNullOrEmpty(taskDetail.ConversationId))
        {
            // A missing ConversationId is generated from the seller's tax number and saved with
            // the status update at the commit below.
            taskDetail.ConversationId = transferRepository.GenerateConversationId(taskDetail.SellerTaxNo);
        }

        // With zero retries the action runs once. ExecuteAndCaptureAsync returns any exception in
        // the result instead of throwing it.
        var policy = Policy.Handle<Exception>()
            .WaitAndRetryAsync(0, _ => TimeSpan.FromSeconds(5));

        //get setting of trader
        var cpaSetting = await cpaSettingService.GetCpaSettingAsync(taskDetail.SellerTaxNo);

        var result = await policy.ExecuteAndCaptureAsync(async ct =>
        {
            var docStream = await jobTaskService.GetTaskDetailXmlFileAsync(eTaxNo, documentNo, taskDetail.CompanyCode);
            if (docStream == null)
            {
                // A null RegenerateCount counts as 0, so regeneration is requested while the count
                // is 0 to 3. The FileNotFoundException below is thrown in every case.
                if ((taskDetail.RegenerateCount ?? 0) <= 3)
                {
                    await jobTaskDetailService.UpdateRDStatusAsync(eTaxNo, documentNo, TransferRdStatus.ReGenerateXml);
                    logger.LogInformation(
                        $"[GetTaskDetailXmlFile] Publish event to re generate xml EtaxNo: {eTaxNo} DocumentNo: {documentNo}");
                    await eventBus.PublishAsync(new RegenerateXmlEvent(eTaxNo, documentNo));
                }

                var message = $"XML file not found for ETaxNo={eTaxNo}, DocumentNo={documentNo}, XmlPath={taskDetail.Xmlpath}";
                logger.LogError(message);
                ExceptionlessClient.Default.CreateLog("UploadEbXml", message)?.Submit();
                // This exception is captured by the policy and rethrown after it, so the caller
                // sees it.
                throw new FileNotFoundException(message);
            }

            using (docStream)
            {
                // The endpoint comes from the trader's CPA setting, then from the app setting, and
                // otherwise is an empty string.
                var url = cpaSetting?.GatewayEndpoint ?? AppSettings.RdGatewayEndpoint ?? "";
                using var req = new HttpRequestMessage(HttpMethod.Post, url);
                // The form carries the file named after the document number, the document type
                // symbol, the first 13 characters of the seller's tax number, the document number
                // and the ConversationId.
                req.Content = new MultipartFormDataContent
                {
                    {
                        new StreamContent(docStream),
                        "file",
                        $"{taskDetail.DocumentNo.ToSafeFileName()}.xml"
                    },
                    {
                        new StringContent(document.EbXmlSymbol),
                        "type"
                    },
                    {
                        new StringContent(taskDetail.SellerTaxNo[..13]),
                        "taxId"
                    },
                    {
                        new StringContent(taskDetail.DocumentNo),
                        "documentNo"
                    },
                    {
                        new StringContent(taskDetail.ConversationId),
                        "conversationId"
                    }
                };

                using var res = await _httpClient.SendAsync(req, ct);
                // The response body is read and logged before the status check, so an error body
                // also appears in the trace log.
                logger.LogTrace("Response from {Url}: {StatusCode} {Message}", url, res.StatusCode, await res.Content.ReadAsStringAsync(ct));
                res.EnsureSuccessStatusCode();
            }
        }, cancellationToken);

        if (result is { Outcome: OutcomeType.Failure, FinalException: not null })
        {
            // A failed post or a missing file ends the method here, before the history entry or
            // the Transferring status is written.
            throw result.FinalException;
        }

        // The timeline entry is written only when the document has none yet, so a repeated upload
        // of the same document adds no second TransferToRdGateway history row.
        if (!await jobTaskDetailHistoryService.AnyTimelineAsync(taskDetail.EtaxNo, taskDetail.DocumentNo, EventHistoryType.TransferToRdGateway))
        {
            await jobTaskDetailHistoryService.InsertTimelineAsync(taskDetail.EtaxNo, taskDetail.DocumentNo, taskDetail.DocumentType,
                taskDetail.CompanyCode, EventHistoryType.TransferToRdGateway, UserHistoryType.System);
        }
        
        // The status is set only after the gateway returned a success code.
        taskDetail.RdstatusId = (int)TransferRdStatus.Transferring;
        jobTaskDetailRepository.Update(taskDetail);

        // The method's result is whether the commit succeeded.
        if (await Commit())
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Asks the certificate service, by company and creation date, whether the document must be
    /// re-signed. If so, it records a feature-usage entry and publishes a ResignXmlAndUploadEvent
    /// with the XML path, then returns true; otherwise it returns false and the caller goes on to
    /// upload.
    /// </summary>
    private async Task<bool> ResignIfNeedAsync(JobTaskDetail taskDetail)
    {
        logger.LogInformation($"[ResignIfNeedAsync] EtaxNo: {taskDetail.EtaxNo}, DocumentNo: {taskDetail.DocumentNo}");
        if (await certificateService.IsNeedReSignAsync(taskDetail.CompanyCode, taskDetail.DateCreated))
        {
            ExceptionlessClient.Default.CreateFeatureUsage("Resign XML")
                .AddObject(new
                {
                    taskDetail.CompanyCode,
                    taskDetail.EtaxNo,
                    taskDetail.DocumentNo
                })
                .Submit();
            await eventBus.PublishAsync(new ResignXmlAndUploadEvent(taskDetail.EtaxNo, taskDetail.DocumentNo,
                taskDetail.Xmlpath, taskDetail.CompanyCode));
            return true;
        }

        return false;
    }

    /// <summary>
    /// Cuts taxId to its first 13 characters, so a shorter value throws an
    /// ArgumentOutOfRangeException. It returns the first registration that is both accepted and
    /// active, or null; no ordering is applied, so the query does not fix which one is returned
    /// when there are several matches.
    /// </summary>
    protected TraderRegistration GetRegisteredTrader(string taxId)
    {
        taxId = taxId[..13];
        return traderRegistrationRepository.GetAll().AsNoTracking()
            .FirstOrDefault(w => w.TaxId == taxId && w.IsAccepted == true && w.IsActive == true);
    }
}
