/*
 * Handles four MediatR commands that create e-document delivery tasks, add per-recipient details
 * to them, raise their quantity totals and set a detail's status. The handlers call the injected
 * tone service for reads and writes. The create and update handlers then call the inherited
 * Commit, so a change is saved only after the service reports success. The create and add-detail
 * handlers wrap their work in Polly retry policies and check for existing rows first, so a
 * repeated attempt or a repeated request does not insert the same task or detail twice. Retries
 * and failures are reported to Exceptionless.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using AutoMapper;
using valdaRia.Delivery.Domain.Commands.EDocs;
using valdaRia.Delivery.Domain.Interfaces;
using valdaRia.Delivery.Domain.Models;
using valdaRia.Delivery.Domain.Models.TOne;
using valdaRia.Domain.Core.Bus;
using valdaRia.Domain.Core.Enums;
using valdaRia.Domain.Core.Interfaces;
using valdaRia.Domain.Core.Models;
using valdaRia.Domain.Core.Notifications;
using Exceptionless;
using MediatR;
using Microsoft.Data.SqlClient;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json.Linq;
using Polly;

namespace valdaRia.Delivery.Domain.CommandHandlers
{
    /// <summary>
    /// Implements several IRequestHandler interfaces on one class, so MediatR sends all four
    /// command types to an instance built with the same unit of work, context, mapper and service.
    /// </summary>
    public class EDocCommandHandler :
        DeliveryCommandHandler,
        IRequestHandler<CreateEDocTaskCommand, bool>,
        IRequestHandler<AddEDocTaskDetailCommand, bool>,
        IRequestHandler<UpdateEDocTaskQtyCommand, bool>,
        IRequestHandler<UpdateEDocTaskDetailStatusCommand, bool>
    {
        /// <summary>
        /// Used only to read a company's enabled features, active custom options and document
        /// mappings; every query is AsNoTracking, so nothing read here is saved by Commit.
        /// </summary>
        private readonly ValdaRiaDbContext dbContext;

        /// <summary>
        /// Maps each incoming detail item both to an EDocTaskDetail and to each
        /// EDocTaskDetailOption built from it.
        /// </summary>
        private readonly IMapper mapper;

        /// <summary>
        /// Does all task and detail lookups and writes; these handlers only build the entities and
        /// decide when to commit.
        /// </summary>
        private readonly IETaxGoToneService valdaRiaToneService;

        public EDocCommandHandler(
            IUnitOfWork uow,
            IMediatorHandler bus,
            IDomainNotificationHandler notifications,
            IMapper mapper,
            ValdaRiaDbContext dbContext,
            IETaxGoToneService valdaRiaToneService) : base(uow, bus, notifications)
        {
            this.mapper = mapper;
            this.dbContext = dbContext;
            this.valdaRiaToneService = valdaRiaToneService;
        }

        /// <summary>
        /// Returns true when a task for this customer, product, template, cycle and type already
        /// exists or was inserted and committed. Invalid requests are reported through
        /// NotifyValidationErrors and are not retried.
        /// </summary>
        public async Task<bool> Handle(CreateEDocTaskCommand request, CancellationToken cancellationToken)
        {
            if (!request.IsValid())
            {
                NotifyValidationErrors(request);
                return false;
            }
            EDocTask task = null;
            // Retries on a false result or any exception, up to 6 times after the first attempt.
            // Each wait is a random number of milliseconds from MinDelayTime (default 1000) up to,
            // but not including, MaxDelayTime (default 30000). When every attempt fails, the last
            // false is returned or the last exception is thrown to the caller.
            return await Policy
                .HandleResult<bool>(r => r == false)
                .Or<Exception>()
                .WaitAndRetryAsync(
                    retryCount: 6,
                    sleepDurationProvider: _ =>
                        TimeSpan.FromMilliseconds(RandomNumberGenerator.GetInt32(request.MinDelayTime ?? 1000, request.MaxDelayTime ?? 30000)),
                    onRetry: (outcome, timeSpan, context) =>
                    {
                        // Only exception outcomes are submitted; a retry caused by a false result
                        // has a null Exception and is not logged.
                        outcome.Exception?
                            .ToExceptionless()
                            .AddTags("CreateEDocTaskCommand")
                            .Submit();
                    })
                .ExecuteAsync(async ct =>
                {
                    // Runs again on every attempt, so if an earlier attempt's insert was saved but
                    // reported failure, the next attempt finds that task and returns true instead
                    // of inserting a second one.
                    task = await valdaRiaToneService.GetTaskByCustomerProductCycle(request.CustomerCode,
                        request.ProductCode, request.TemplateNo,
                        request.Cycle,
                        request.Type);

                    if (task != null)
                    {
                        return true;
                    }
                    else
                    {
                        // The stored product code comes from the service, built from the request's
                        // product code, template number and type, so it can differ from
                        // request.ProductCode that the lookup above uses.
                        var productCode = await valdaRiaToneService.GenerateProductCode(request.ProductCode, request.TemplateNo, request.Type);
                        var jobOrderNo = await valdaRiaToneService.EDocGenerateJobOrderNo();

                        // Email takes precedence: when the Email flag is set, the status and task
                        // type are the email ones even if Sms is also set. Quantities start at 0
                        // and are raised later by UpdateEDocTaskQtyCommand.
                        task = new EDocTask()
                        {
                            CustomerCode = request.CustomerCode,
                            ProductCode = productCode,
                            Cycle = request.Cycle,
                            JobOrderNo = jobOrderNo,
                            CreatedBy = "valdaRiaSystem",
                            CreatedByUsername = "realtime.sender@mailer.example",
                            DateCreated = ZonedDateTime.ZonedDateTimeHelper.Now,
                            StatusId = request.Type.HasFlag(Models.Constants.DeliveryType.Email) ? Models.Constants.StatusConstants.EDocTask.ProcessingEmail : Models.Constants.StatusConstants.EDocTask.ProcessingSms,
                            TemplateId = 0,
                            IsCompleted = false,
                            IseTax = true,
                            TaskName = Models.Constants.DeliveryConstants.JobName,
                            TaskTypeId = request.Type.HasFlag(Models.Constants.DeliveryType.Email) ? Models.Constants.DeliveryConstants.TaskTypeEmailId : Models.Constants.DeliveryConstants.TaskTypeSmsId,
                            TotalEmailQty = 0,
                            TotalQty = 0
                        };

                        // Commit runs only when the insert returned an entity; a false from either
                        // step makes Polly wait and retry the whole attempt.
                        var isSuccess = await valdaRiaToneService.InsertEDocTask(task) != null;
                        if (isSuccess)
                        {
                            isSuccess = await this.Commit();
                        }
                        if (isSuccess)
                        {
                            return true;
                        }
                        return false;
                    }
                }, cancellationToken);
        }
        /// <summary>
        /// Turns each request detail into an EDocTaskDetail with numbered option rows and inserts
        /// them in one batch. Details already stored for the same job order, account and document
        /// number are skipped, and a duplicate-key failure on insert counts as success.
        /// </summary>
        public async Task<bool> Handle(AddEDocTaskDetailCommand request, CancellationToken cancellationToken)
        {
            if (!request.IsValid())
            {
                NotifyValidationErrors(request);
                return false;
            }
            try
            {
                // The task must already exist; details are never added to a job order number that
                // has no task.
                var eDocTask = await valdaRiaToneService.EDocTaskGetByJobOrderNo(request.JobOrderNo);

                if (eDocTask is null)
                {
                    NotifyError("AddEDocTaskDetailCommand", "eDocTask not found");
                    return false;
                }

                var taskDetails = new List<EDocTaskDetail>();

                // Check custom option feature enabled
                bool isCustomOptionFeatureEnabled = await dbContext.Companies.AsNoTracking().AnyAsync(x => x.CompanyCode == request.CompanyCode && x.EnabledFeatures.HasFlag(EnabledFeatures.CustomOption), cancellationToken);
                // Loaded once, before the retry policy, so every attempt uses the same options and
                // mappings. Both stay null when the company lacks the CustomOption feature.
                List<CompanyCustomOption> customOptions = null;
                List<CompanyDocumentMapping> documentMappings = null;

                if (isCustomOptionFeatureEnabled)
                {
                    customOptions = await dbContext.CompanyCustomOptions
                        .AsNoTracking()
                        .Where(x => x.CompanyCode == request.CompanyCode && x.IsActive).ToListAsync(cancellationToken);
                    documentMappings = await dbContext.CompanyDocumentMappings
                       .AsNoTracking()
                       .Where(x => x.CompanyCode == request.CompanyCode).ToListAsync(cancellationToken);
                }

                // Retries only on a SqlException whose Number is -2, a TaskCanceledException or a
                // false result, waiting retryAttempt squared seconds: 1 s, 4 s, then 9 s. Any
                // other exception skips the retries and is handled by the catch blocks below.
                return await Policy
                    .Handle<SqlException>(ex => ex.Number == -2)
                    .OrResult<bool>(result => result == false)
                    .Or<TaskCanceledException>()
                    .WaitAndRetryAsync(
                        retryCount: 3,
                        sleepDurationProvider: retryAttempt => TimeSpan.FromSeconds(Math.Pow(retryAttempt, 2)),
                        onRetry: (outcome, timeSpan, retryCount, context) =>
                        {
                            Exceptionless.ExceptionlessClient.Default
                                .CreateLog($"[AddEDocTaskDetailCommand_FailedAttempt] JobOrderNo: {request.JobOrderNo}, Retry {retryCount}", Exceptionless.Logging.LogLevel.Info)
                                .AddTags("eDocTaskDetail", "AddEDocTaskDetail")
                                .AddObject(request, "request")
                                .AddObject(outcome?.Exception?.StackTrace, "exceptionStack")
                                .Submit();
                        })
                    .ExecuteAsync(async cancellationToken =>
                    {
                        // Each attempt starts from an empty list of new details. On a retry,
                        // details saved by an earlier attempt are counted as skipped.
                        int skipCount = 0;
                        // Cleared because the list lives outside the lambda and would otherwise
                        // keep the details built by a failed attempt.
                        taskDetails.Clear();

                        foreach (var valdaRiaTone in request.Details)
                        {
                            var eDocTaskDetail = mapper.Map<EDocTaskDetail>(valdaRiaTone);
                            eDocTaskDetail.JobOrderNo = request.JobOrderNo;
                            // Checked per detail against stored rows, so details inside this
                            // request that share a key are not compared with each other here.
                            if (await valdaRiaToneService.DocTaskAnyDetail(eDocTaskDetail.JobOrderNo, eDocTaskDetail.AccountNo, eDocTaskDetail.DocumentNo))
                            {
                                skipCount++;
                                continue;
                            }

                            // Option numbers restart at 1 for each detail and rise by one per
                            // option in the order added. Example: a detail with a ProductName and
                            // one attachment gets ProductName as 1 and the attachment as 2.
                            int optionNo = 1;
                            void AddTaskOption(string fieldName, string value, string dataType = null, string displayFormat = null)
                            {
                                var taskOption = mapper.Map<EDocTaskDetailOption>(valdaRiaTone);
                                taskOption.JobOrderNo = request.JobOrderNo;
                                taskOption.OptionNo = optionNo++;
                                taskOption.FieldName = fieldName;
                                taskOption.Value = value;
                                taskOption.DataType = dataType;
                                taskOption.DisplayFormat = displayFormat;
                                eDocTaskDetail.EDocTaskDetailOptions.Add(taskOption);
                            }

                            // A comma-separated address list is stored as one option, with the
                            // count kept in EmailQty. Example: "a@x,b@x,c@x" splits into 3 parts,
                            // so EmailAddress1 becomes empty, EmailQty is 3 and option 1 holds the
                            // full string. A single address keeps its mapped fields.
                            if (request.Type.HasFlag(Models.Constants.DeliveryType.Email))
                            {
                                eDocTaskDetail.StatusId = Models.Constants.StatusConstants.EDocTask.ProcessingEmail;
                                var length = valdaRiaTone.EmailAddress1.Split(",").Length;

                                if (length > 1)
                                {
                                    eDocTaskDetail.EmailAddress1 = string.Empty;
                                    eDocTaskDetail.EmailAddress2 = null;
                                    eDocTaskDetail.EmailQty = length;
                                    AddTaskOption("EmailAddress", valdaRiaTone.EmailAddress1);
                                }

                            }
                            else if (request.Type.HasFlag(Models.Constants.DeliveryType.Sms))
                            {
                                eDocTaskDetail.StatusId = Models.Constants.StatusConstants.EDocTask.ProcessingSms;

                                // Same rule for SMS, except that no quantity field is set for
                                // multiple numbers.
                                var length = valdaRiaTone.TelephoneNumber.Split(",").Length;

                                if (length > 1)
                                {
                                    eDocTaskDetail.TelephoneNumber = string.Empty;
                                    AddTaskOption("TelephoneNumber", valdaRiaTone.TelephoneNumber);
                                }
                            }

                            eDocTaskDetail.TemplateId = request.TemplateId;

                            // Fixed order ProductName, DocumentName, DocumentCreationDate,
                            // BuyerNo; null or empty values produce no option and use no option
                            // number.
                            var extraOptions = new List<(string, string)>()
                            {
                                ("ProductName", valdaRiaTone.ProductName),
                                ("DocumentName", valdaRiaTone.DocumentName),
                                ("DocumentCreationDate", valdaRiaTone.DocumentCreationDate),
                                ("BuyerNo", valdaRiaTone.BuyerNo)

                            }.Where(x => !string.IsNullOrEmpty(x.Item2));
                            foreach (var (key, value) in extraOptions)
                            {
                                AddTaskOption(key, value);
                            }

                            // Attachment
                            if (!string.IsNullOrEmpty(valdaRiaTone.FileName))
                            {
                                string fileName;
                                // The stored name keeps only the source file's extension. Example:
                                // FileName "scan.pdf" with AccountNo "A1" gives "A1.pdf"; a
                                // non-empty RefDocumentNo replaces the account number for every
                                // detail in the request.
                                if (string.IsNullOrEmpty(request.RefDocumentNo))
                                    fileName = valdaRiaTone.AccountNo + Path.GetExtension(valdaRiaTone.FileName);
                                else
                                    fileName = request.RefDocumentNo + Path.GetExtension(valdaRiaTone.FileName);

                                AddTaskOption("AttachmentFileName", fileName);
                            }

                            if (valdaRiaTone.Attachments?.Any() == true)
                            {
                                foreach (var attachment in valdaRiaTone.Attachments)
                                {
                                    // optionNo is read for the field name before AddTaskOption
                                    // increments it, so each attachment's field name carries the
                                    // same number as its OptionNo, for example Attachment3 with
                                    // OptionNo 3.
                                    AddTaskOption($"Attachment{optionNo}", attachment, "Attachment", "Relative");
                                }
                            }

                            // Custom options
                            if (isCustomOptionFeatureEnabled)
                            {
                                if (customOptions?.Any() == true)
                                {
                                    foreach (var customOption in customOptions)
                                    {
                                        if (valdaRiaTone.Custom != null)
                                        {
                                            // Only custom options whose DataType is
                                            // "CompanyDocumentMappings" produce a value; others
                                            // are ignored, as are details without Custom or
                                            // without a mapping for their DocumentType.
                                            if (customOption.DataType == "CompanyDocumentMappings")
                                            {
                                                if (documentMappings != null)
                                                {
                                                    var documentMapping = documentMappings.Find(x => x.DocumentType == valdaRiaTone.DocumentType);

                                                    if (documentMapping != null)
                                                    {
                                                        // Value selects the English or Thai document name
                                                        // from the first mapping matching the DocumentType;
                                                        // any other value yields null and no option.
                                                        string template = customOption.Value switch
                                                        {
                                                            "EN" => documentMapping.DocumentNameEn,
                                                            "TH" => documentMapping.DocumentNameTh,
                                                            _ => null,
                                                        };
                                                        if (template != null)
                                                        {
                                                            var values = JObject.FromObject(valdaRiaTone.Custom);
                                                            foreach (var kvp in values)
                                                            {
                                                                // Each property of Custom fills its
                                                                // "{{Custom.Name}}" placeholder. Example: template
                                                                // "Bill {{Custom.Month}}" with Custom { Month =
                                                                // "May" } gives "Bill May". Placeholders with no
                                                                // matching property are left unchanged.
                                                                template = template.Replace("{{Custom." + kvp.Key + "}}", kvp.Value.ToString());
                                                            }

                                                            AddTaskOption(customOption.FieldName, template, customOption.DataType);
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }


                            taskDetails.Add(eDocTaskDetail);
                        }

                        // An empty batch means every detail was skipped, which also holds when
                        // Details is empty, and that counts as success.
                        if (taskDetails.Count == 0)
                        {
                            if (skipCount == request.Details.Count)
                            {
                                return true;
                            }

                            return false;
                        }


                        // All new details go to the service in a single call, so one failure
                        // retries the whole batch; rows that were saved are then skipped by the
                        // existence check.
                        var result = await valdaRiaToneService.InsertTaskDetail(taskDetails);
                        if (result?.Count != 0)
                        {
                            return true;
                        }
                        return false;
                    }, cancellationToken: cancellationToken);
            }
            catch (DbUpdateException ex)
            {
                // A primary-key clash on the detail table means the rows are already stored, so it
                // is logged at Info level and reported as success. Any other update error is
                // logged as an exception and returns false.
                if (ex.InnerException is SqlException sqlException && sqlException.Message.Contains("PK_eDoc_TaskDetails"))
                {
                    Exceptionless.ExceptionlessClient.Default
                        .CreateLog("AddEDocTaskDetailCommand, duplicated PK_eDoc_TaskDetails founded", Exceptionless.Logging.LogLevel.Info)
                        .AddTags("eDocTaskDetail", "AddEDocTaskDetail")
                        .AddObject(request, "request")
                        .Submit();
                    return true;
                }

                ex.ToExceptionless()
                    .AddObject(request, "request")
                    .AddTags("eDocTaskDetail", "AddEDocTaskDetail")
                    .Submit();
                return false;
            }
            catch (Exception ex)
            {
                // Exceptions that the policy does not handle, or that remain after the last retry,
                // end here; they are logged and turned into false.
                ex.ToExceptionless()
                    .AddObject(request, "request")
                    .AddTags("eDocTaskDetail", "AddEDocTaskDetail")
                    .Submit();
                return false;
            }
        }

        /// <summary>
        /// Adds IncrementalQty to the task totals through the service, then commits only if the
        /// service reports success.
        /// </summary>
        public async Task<bool> Handle(UpdateEDocTaskQtyCommand request, CancellationToken cancellationToken)
        {
            if (!request.IsValid())
            {
                NotifyValidationErrors(request);
                return false;
            }

            var updateQtyDto = new Core.Domain.ViewModels.ValdaRiaTone.UpdateTotalQtyTaskDto();
            // TotalQty is always sent; TotalEmailQty is set only when Type equals the Email
            // delivery constant, so SMS requests leave it at the DTO's default.
            updateQtyDto.TotalQty = request.IncrementalQty;
            if (request.Type.Equals(Models.Constants.DeliveryConstants.Email))
            {
                updateQtyDto.TotalEmailQty = request.IncrementalQty;
            }
            var result = await valdaRiaToneService.UpdateTotalQtyTaskAsync(request.JobOrderNo, updateQtyDto);
            if (result)
            {
                result = await this.Commit();
            }
            if (result)
            {
                return true;
            }
            return false;

        }

        /// <summary>
        /// Sets the status of the detail identified by job order, account and document number, and
        /// writes progress lines to the console at each outcome.
        /// </summary>
        public async Task<bool> Handle(UpdateEDocTaskDetailStatusCommand request, CancellationToken cancellationToken)
        {
            Console.WriteLine($"[CORE] Handling UpdateEDocTaskDetailStatusCommand for JobOrderNo: {request.JobOrderNo}, AccountNo: {request.AccountNo}, DocumentNo: {request.DocumentNo}, StatusId: {request.StatusId}");
            if (!request.IsValid())
            {
                NotifyValidationErrors(request);
                Console.WriteLine("[CORE] Validation failed !request.IsValid ");
                return false;
            }

            var updateStatusDto = new Core.Domain.ViewModels.ValdaRiaTone.UpdateTaskByAccountNoDto();
            updateStatusDto.AccountNo = request.AccountNo;
            updateStatusDto.DocumentNo = request.DocumentNo;
            updateStatusDto.StatusId = request.StatusId;

            // The job order number is passed separately and the DTO carries the detail key and the
            // new status; Commit runs only when the service returns true.
            var result = await valdaRiaToneService.UpdateStatusTaskByAccountNoAsync(request.JobOrderNo, updateStatusDto);
            if (result)
            {
                result = await this.Commit();
            }
            if (result)
            {
                Console.WriteLine($"[CORE] UpdateEDocTaskDetailStatusCommand handled successfully for JobOrderNo: {request.JobOrderNo}, AccountNo: {request.AccountNo}, DocumentNo: {request.DocumentNo}, StatusId: {request.StatusId} ");
                return true;
            }
            // Printed for both a false service result and a failed Commit, even though validation
            // has already passed at this point.
            Console.WriteLine("[CORE] Validation failed Fail ");
            return false;
        }
    }
}
