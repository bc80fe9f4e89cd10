/*
 * Resends delivered documents by email or SMS for a stored resend request. Handle loads the
 * request, fetches the job task details matching the command's EtaxNo and DocumentNo pairs, and
 * picks one detail whose TemplateNo is not "0001"; that detail supplies the company, product and
 * template for the whole request. The email path makes sure today's eDoc resend task exists and
 * the product has an email template, then calls SendEmail. SendEmail adds one eDoc task detail
 * that lists every PDF name and publishes file-copy events. The SMS path sends one schedule
 * command per RefDocumentNo. The resend request is stamped completed only if the chosen path does
 * not return false.
 */
using AutoMapper;
using valdaRia.Core.Domain.Helpers;
using valdaRia.Core.Domain.Interfaces;
using valdaRia.Core.Domain.Models.Enums;
using valdaRia.Delivery.Domain.Commands.Delivery;
using valdaRia.Delivery.Domain.Commands.EDocs;
using valdaRia.Delivery.Domain.Commands.Sms;
using valdaRia.Delivery.Domain.Interfaces;
using valdaRia.Delivery.Domain.IntegrationEvents;
using valdaRia.Delivery.Domain.Models.Constants;
using valdaRia.Delivery.Domain.ViewModels;
using valdaRia.Domain.Core.Bus;
using valdaRia.Domain.Core.Events;
using valdaRia.Domain.Core.Interfaces;
using valdaRia.Domain.Core.Models;
using valdaRia.Domain.Core.Notifications;
using EventBus.Abstractions;
using MediatR;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json.Linq;
using TKSLibrary;
using ZonedDateTime;

namespace valdaRia.Delivery.Domain.CommandHandlers
{
    /// <summary>
    /// Returns true once the resend request is saved as completed, and false as soon as any lookup
    /// or step stops the resend.
    /// </summary>
    public class ReDeliveryCommandHandler : DeliveryCommandHandler,
        IRequestHandler<ProcessDeliveryResendRequestCommand, bool>
    {
        private readonly IResendRequestRepository resendRequestRepository;
        private readonly IJobTaskDetailRepository jobTaskDetailRepository;
        private readonly ICompanyRepository companyRepository;
        private readonly IProductRepository productRepository;
        private readonly IEDocService eDocService;
        private readonly IMapper mapper;
        private readonly IEventBus eventBus;
        private readonly IDocOneService docOneService;
        /// <summary>
        /// Used only to check that the product's email template can be fetched.
        /// </summary>
        private readonly IETaxGoToneService valdaRiaToneService;

        public ReDeliveryCommandHandler(
            IUnitOfWork uow,
            IMediatorHandler bus,
            IDomainNotificationHandler notifications,
            IResendRequestRepository resendRequestRepository,
            IJobTaskDetailRepository jobTaskDetailRepository,
            IEDocService eDocService,
            ICompanyRepository companyRepository,
            IProductRepository productRepository,
            IMapper mapper,
            IEventBus eventBus,
            IDocOneService docOneService,
            IETaxGoToneService valdaRiaToneService
        )
            : base(uow, bus, notifications)
        {
            this.resendRequestRepository = resendRequestRepository;
            this.jobTaskDetailRepository = jobTaskDetailRepository;
            this.eDocService = eDocService;
            this.companyRepository = companyRepository;
            this.productRepository = productRepository;
            this.mapper = mapper;
            this.eventBus = eventBus;
            this.docOneService = docOneService;
            this.valdaRiaToneService = valdaRiaToneService;
        }

        public async Task<bool> Handle(ProcessDeliveryResendRequestCommand request, CancellationToken cancellationToken)
        {
            // An unknown request id returns false without raising a stored event, unlike the
            // failures in the email branch.
            var resendRequest = await resendRequestRepository.GetByIdAsync(request.ResendRequestId);
            if (resendRequest == null)
            {
                return false;
            }

            // The predicate starts as false and is OR-ed with one EtaxNo/DocumentNo clause per
            // document. For example, (E1,D1) and (E2,D2) give false OR (E1 AND D1) OR (E2 AND D2).
            // An empty Documents list leaves it false, so nothing matches and the handler returns
            // false below.
            var filterExpression = PredicateBuilder.False<JobTaskDetail>();
            foreach (var detail in request.Documents)
            {
                filterExpression = PredicateBuilder.Or(filterExpression, it => it.EtaxNo == detail.EtaxNo && it.DocumentNo == detail.DocumentNo);
            }

            // The details are read without tracking because they are only read and mapped here,
            // never saved.
            var jobTaskDetails = await jobTaskDetailRepository.GetAll()
                .AsNoTracking()
                .Where(filterExpression)
                .ToListAsync(cancellationToken);

            if (!jobTaskDetails.Any())
            {
                return false;
            }

            // Find returns the first qualifying detail in list order. If every match has
            // TemplateNo "0001", the resend stops.
            var jobTaskDetail = jobTaskDetails.Find(it => it.TemplateNo != "0001");

            if (jobTaskDetail == null)
            {
                return false;
            }
            string companyCode = jobTaskDetail.CompanyCode;
            string productCode = jobTaskDetail.ProductCode;
            string templateNo = jobTaskDetail.TemplateNo;

            var company = await companyRepository.GetByCompanyCode(companyCode);

            var product = await productRepository.GetCompanyProductByKey(companyCode, productCode, templateNo);
            // Today's date is the cycle key, so the create and get calls below address the same
            // eDoc task.
            var today = ZonedDateTimeHelper.Now.Date;

            if (request.DeliveryMethod == DeliveryMethod.Email)
            {
                // Create and Get must receive identical keys and DeliveryType.EmailResend, or the
                // task fetched next would not be the one just ensured.
                if (!await eDocService.CreateTaskByCustomerProductCycle(companyCode, productCode, templateNo, today, DeliveryType.EmailResend))
                {
                    await Bus.RaiseEvent(new StoredEvent(Constants.EventMessageTypeResend, EventTypes.Error, "eDocTask create fail", request.ResendRequestId));
                    return false;
                }

                var eDocTask = await eDocService.GetTaskByCustomerProductCycle(companyCode, productCode, templateNo,
                    today, DeliveryType.EmailResend);

                if (eDocTask == null)
                {
                    await Bus.RaiseEvent(new StoredEvent(Constants.EventMessageTypeResend, EventTypes.Error, "Get eDocTask fail", request.ResendRequestId));
                    return false;
                }

                // A missing product and a missing template id both stop here. This check is what
                // lets SendEmail dereference EmailTemplateId with the null-forgiving operator.
                if (product?.EmailTemplateId == null)
                {
                    await Bus.RaiseEvent(new StoredEvent(Constants.EventMessageTypeResend, EventTypes.Error, "No email template configured", request.ResendRequestId));
                    return false;
                }

                // The fetched template is only checked for null; SendEmail passes the template id,
                // not this object.
                var template = await valdaRiaToneService.GetTemplateEmail(companyCode, product.EmailTemplateId.Value);

                if (template == null)
                {
                    await Bus.RaiseEvent(new StoredEvent(Constants.EventMessageTypeResend, EventTypes.Error, "Get email template fail", request.ResendRequestId));
                    return false;
                }

                // When all matched details share one RefDocumentNo, only that chosen detail is
                // emailed, so a single email carries one PDF rather than every match. A request
                // whose eDoc task detail could not be added is not completed.
                bool isQueued;
                // Example: three matches all with RefDocumentNo R1 form one group, so only the
                // chosen detail is sent. Matches under R1 and R2 form two groups, so all three are
                // sent.
                if (jobTaskDetails.GroupBy(it => it.RefDocumentNo).Count() == 1)
                {
                    isQueued = await SendEmail(resendRequest, eDocTask.JobOrderNo, new List<JobTaskDetail>(1) { jobTaskDetail }, product, company);
                }
                else
                {
                    isQueued = await SendEmail(resendRequest, eDocTask.JobOrderNo, jobTaskDetails, product, company);
                }
                if (!isQueued)
                {
                    return false;
                }
            }
            else if (request.DeliveryMethod == DeliveryMethod.Sms)
            {
                // Each RefDocumentNo group yields one SMS command, built from that group's first
                // detail. NewPassword falls back to the request's password only when that detail
                // has no PDF password of its own.
                foreach (var group in jobTaskDetails.GroupBy(it => it.RefDocumentNo))
                {
                    var jtd = group.First();
                    await Bus.SendCommand(new ProcessTaskScheduleSmsDeliveryCommand(jtd.EtaxNo, jtd.DocumentNo,
                        request.DeliveryInfo, request.ResendRequestId)
                    {
                        NewPassword = string.IsNullOrEmpty(jtd.Pdfpassword) ? resendRequest.Password : null
                    });
                }
            }

            // This point is reached after a successful email queue, after the SMS commands, or for
            // any other delivery method, which completes without sending anything.
            resendRequest.DateCompleted = ZonedDateTimeHelper.Now;
            resendRequestRepository.Update(resendRequest);
            await resendRequestRepository.SaveChangesAsync();

            return true;
        }

        private async Task<bool> SendEmail(ResendRequest resendRequest, string jobOrderNo, List<JobTaskDetail> jobTaskDetails, Product product, Company company)
        {
            // RefNo is used as the document number. When RefNo is empty and Custom is set, the
            // value of Custom's first JSON property is used instead; for example,
            // {"InvoiceNo":"A1"} gives "A1". Custom that is not a JSON object, or an object with
            // no properties, throws here.
            var documentNo = resendRequest.RefNo;
            if (string.IsNullOrEmpty(documentNo) && !string.IsNullOrEmpty(resendRequest.Custom))
            {
                documentNo = JObject.Parse(resendRequest.Custom).Properties().First().Value.ToString();
            }

            ClearNotification();

            // The caller always passes a non-empty list. Its first detail is mapped into the
            // single eDoc row, and the file events carry its EtaxNo and DocumentNo.
            var jobTaskDetail = jobTaskDetails[0];
            var eDocTaskDetail = mapper.Map<EDocTaskDetailViewModel>(jobTaskDetail);

            // AccountNo carries the resend request id. The same AccountNo and DocumentNo go into
            // both copy events, linking the files to this eDoc row.
            eDocTaskDetail.AccountNo = resendRequest.Id.ToString();
            eDocTaskDetail.DocumentNo = documentNo;

            eDocTaskDetail.FileName = null;
            eDocTaskDetail.EmailAddress1 = resendRequest.DeliveryInfo;
            eDocTaskDetail.EmailAddress2 = null;
            var attachments = new List<string>();

            var pdfNameFormat = product.PdfNameFormat;

            // The name format falls back from the product to the company, and then to "{{Name}}"
            // when neither has one.
            pdfNameFormat ??= company.PdfNameFormat ?? "{{Name}}";

            // Each detail gets one file name, and two details can produce the same name when the
            // format yields equal text.
            foreach (var jtd in jobTaskDetails)
            {
                string fileName = StringFormatHelper.FormatFileName(pdfNameFormat,
                    jtd, null, null, true) + ".pdf";

                attachments.Add(fileName);
            }

            eDocTaskDetail.FileName = attachments[0];
            // The first name becomes FileName, and Attachments holds the other distinct names. For
            // example, a.pdf, b.pdf, a.pdf gives FileName a.pdf and Attachments [b.pdf].
            eDocTaskDetail.Attachments = attachments.Where(it => it != eDocTaskDetail.FileName).Distinct().ToList();

            // The row is added with DeliveryType.Email. Copies and reports go out only if this
            // command succeeds; otherwise false leaves the resend request uncompleted.
            if (await Bus.SendCommand(new AddEDocTaskDetailCommand(jobOrderNo,
                    product.EmailTemplateId!.Value,
                    DeliveryType.Email,
                    new List<EDocTaskDetailViewModel> { eDocTaskDetail },
                    jobTaskDetail.RefDocumentNo,
                    company.CompanyCode)))
            {
                foreach (var taskDetail in jobTaskDetails)
                {
                    // A detail whose DocOne file is not found gets no copy event and no delivery
                    // report. Its name still stays in the attachment list and in the final event.
                    var docOneFile = await docOneService.GetDocOneFileAsync(taskDetail, pdfNameFormat, company.CompanyCode);

                    if (docOneFile != null)
                    {
                        string toFilePath = docOneService.GetPathFile(docOneFile);
                        string newFileName = StringFormatHelper.FormatFileName(pdfNameFormat,
                            taskDetail, null, null, true) + ".pdf";

                        // The password is attached only when this file has no PDF password of its
                        // own.
                        await eventBus.PublishAsync(new CopyFileForEDocIntegrationEvent(jobOrderNo, eDocTaskDetail.AccountNo, eDocTaskDetail.DocumentNo, jobTaskDetail.EtaxNo, jobTaskDetail.DocumentNo, toFilePath, newFileName, false, string.IsNullOrEmpty(taskDetail.Pdfpassword) ? resendRequest.Password : null));

                        await Bus.SendCommand(new Core.Domain.Commands.AddEmailDeliveryReportCommand(taskDetail.EtaxNo, taskDetail.DocumentNo,
                            eDocTaskDetail.EmailAddress1, true, null, jobOrderNo, resendRequest.Id)
                        {
                            Product = product
                        });
                    }
                }

                // Published once after the loop, this event lists every distinct attachment name
                // for the row, including names whose file was not found.
                await eventBus.PublishAsync(new FileForEDocCopiedIntegrationEvent(jobOrderNo, eDocTaskDetail.AccountNo, eDocTaskDetail.DocumentNo, jobTaskDetail.EtaxNo, jobTaskDetail.DocumentNo, attachments.Distinct().ToArray()));
                return true;
            }
            return false;
        }
    }

}
