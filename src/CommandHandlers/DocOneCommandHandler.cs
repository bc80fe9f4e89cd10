/*
 * Handles DocOne commands dispatched through MediatR, and each handler answers true or false. File
 * processing validates the command, passes its file to the injected service and reads that
 * service's reply. The download and PDF handlers validate the command, serialize the document ids
 * and look up the company's API key. They then write an access-log row and commit the unit of
 * work. The file-info-list handler does no work and reports success.
 */
using valdaRia.Delivery.Domain.Commands.DocOne;
using valdaRia.Delivery.Domain.Interfaces;
using valdaRia.Delivery.Domain.Models.TOne;
using valdaRia.Delivery.Domain.ViewModels;
using valdaRia.Domain.Core.Bus;
using valdaRia.Domain.Core.Commands;
using valdaRia.Domain.Core.Events;
using valdaRia.Domain.Core.Helpers;
using valdaRia.Domain.Core.Interfaces;
using valdaRia.Domain.Core.Notifications;
using MediatR;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace valdaRia.Delivery.Domain.CommandHandlers
{
    public class DocOneCommandHandler : DeliveryCommandHandler, IRequestHandler<ProcessTaskDocOneCommand, bool>, IRequestHandler<DocOneAccessLogDownloadCommand, bool>, IRequestHandler<DocOneAccessLogGetPdfFileCommand, bool>, IRequestHandler<DocOneAccessLogGetFileInfoListCommand, bool>
    {
        /// <summary>
        /// The single service behind every external call here: file insertion, API key lookup by
        /// customer code and access-log insertion.
        /// </summary>
        private readonly IETaxGoToneService valdaRiaToneService;

        public DocOneCommandHandler(IUnitOfWork uow, IMediatorHandler bus, IDomainNotificationHandler notifications, IETaxGoToneService valdaRiaToneService) 
            : base(uow, bus, notifications)
        {
            this.valdaRiaToneService = valdaRiaToneService;
        }

        /// <summary>
        /// A validation failure is reported through the notification handler. Otherwise the outcome
        /// comes only from the service reply, and this path issues no Commit.
        /// </summary>
        public async Task<bool> Handle(ProcessTaskDocOneCommand request, CancellationToken cancellationToken)
        {
            if (!request.IsValid())
            {
                NotifyValidationErrors(request);
                return false;
            }

            var result = await valdaRiaToneService.InsertDocOneFile(request.DocOneFile);

            // The null-conditional turns a null reply into null, which does not equal true, so a
            // null reply and an empty list both fall through to false with no notification.
            if (result?.Any() == true)
            {
                // Only the first reply item decides the outcome; any further items are ignored.
                var item = result[0];

                if(item.IsSuccess)
                {
                    return true;
                } else
                {
                    NotifyError("InsertDocOneFile", item.Message);
                    return false;
                }
            }

            return false;
        }

        public async Task<bool> Handle(DocOneAccessLogDownloadCommand request, CancellationToken cancellationToken)
        {
            if (!request.IsValid())
            {
                NotifyValidationErrors(request);
                return false;
            }

            string reference = null;
            string parameters = JsonConvertNoNull.SerializeObject(request.DocIds);
            // A reference is recorded only for single downloads, and it is the first id as text.
            // For example, ids [42, 7] give "42". An empty list gives "0", because FirstOrDefault
            // returns the int default.
            if (request.Method == DocOne.Method.SingleDownload)
            {
                reference = request.DocIds.FirstOrDefault().ToString();
            }

            var docOneApisKey = await valdaRiaToneService.GetApiKeyByCustomerCode(request.CompanyCode);

            // A missing key raises an error event on the bus rather than a domain notification,
            // and the event text carries the company code and the serialized ids.
            if (docOneApisKey == null)
            {
                await Bus.RaiseEvent(new StoredEvent(request.Method, EventTypes.Error, "DocOne ApiKey not found", $"{request.CompanyCode} - {parameters}"));

                return false;
            }

            DocOneAccessLog docOneAccessLog = new DocOneAccessLog
            {
                ApiKey = docOneApisKey.ApiKey,
                DateAccessed = ZonedDateTime.ZonedDateTimeHelper.Now,
                IpAddress = request.IpAddress,
                Method = request.Method,
                Ref = reference,
                Parameters = parameters,
                Remark = "200 Ok",
                Username = request.Username
            };

            var result = await valdaRiaToneService.InsertDocOneLog(docOneAccessLog);

            // Commit runs only when the log insert returned a result, so true means both the
            // insert and the commit succeeded.
            bool success = result != null;
            if (success)
            {
                success = await Commit();
            }

            if (success)
            {
                return true;
            }

            return false;
        }

        public async Task<bool> Handle(DocOneAccessLogGetPdfFileCommand request, CancellationToken cancellationToken)
        {
            if (!request.IsValid())
            {
                NotifyValidationErrors(request);
                return false;
            }

            string reference = null;
            string parameters = JsonConvertNoNull.SerializeObject(request.DocIds);
            if (request.Method == DocOne.Method.SingleDownload)
            {
                reference = request.DocIds.FirstOrDefault().ToString();
            }

            var docOneApisKey = await valdaRiaToneService.GetApiKeyByCustomerCode(request.CompanyCode);

            if (docOneApisKey == null)
            {
                await Bus.RaiseEvent(new StoredEvent(request.Method, EventTypes.Error, "DocOne ApiKey not found", $"{request.CompanyCode} - {parameters}"));

                return false;
            }

            // Unlike the download handler, this one always logs the method as GetPdfFile, while
            // the reference check and the error event still use the request's own method.
            DocOneAccessLog docOneAccessLog = new DocOneAccessLog
            {
                ApiKey = docOneApisKey.ApiKey,
                DateAccessed = ZonedDateTime.ZonedDateTimeHelper.Now,
                IpAddress = request.IpAddress,
                Method = DocOne.Method.GetPdfFile,
                Ref = reference,
                Parameters = parameters,
                Remark = "200 Ok",
                Username = request.Username
            };
            var result = await valdaRiaToneService.InsertDocOneLog(docOneAccessLog);

            bool success = result != null;
            if (success)
            {
                success = await Commit();
            }

            if (success)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Completes synchronously with true, without validating, looking up a key or writing a
        /// log.
        /// </summary>
        public Task<bool> Handle(DocOneAccessLogGetFileInfoListCommand request, CancellationToken cancellationToken)
        {
            return Task.FromResult(true);
        }
    }
}
