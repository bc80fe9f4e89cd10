/*
 * Handles the two delivery-report commands sent through MediatR. Each handler validates its
 * command, adds a report row straight to the context and returns the result of Commit from the
 * CommandHandler base. The SMS handler also finds the matching detail in the same context and
 * changes its SmsStatus before committing, so the report and the status change are staged
 * together.
 */
using MediatR;
using valdaRia.Core.Domain.Commands;
using valdaRia.Core.Domain.Models.Enums;
using valdaRia.Domain.Core.Bus;
using valdaRia.Domain.Core.Commands;
using valdaRia.Domain.Core.Interfaces;
using valdaRia.Domain.Core.Models;
using valdaRia.Domain.Core.Notifications;
using ZonedDateTime;

namespace valdaRia.Core.Domain.CommandHandlers
{
    /// <summary>
    /// Records one delivery attempt of a document to one email address or telephone number:
    /// SUCCESS when it is valid, FAIL with the reject reason otherwise. An SMS attempt's status
    /// also becomes its detail's SmsStatus.
    /// </summary>
    public class DeliveryReportCommandHandler(
        IUnitOfWork uow,
        IMediatorHandler bus,
        IDomainNotificationHandler notifications,
        ValdaRiaDbContext dbContext)
        : CommandHandler(uow, bus, notifications),
        IRequestHandler<AddEmailDeliveryReportCommand, bool>,
        IRequestHandler<AddSmsDeliveryReportCommand, bool>
    {
        public async Task<bool> Handle(AddEmailDeliveryReportCommand request, CancellationToken cancellationToken)
        {
            // When the command is invalid, nothing is staged and false is returned; IsValid has
            // already filled ValidationResult for the notification.
            if (!request.IsValid())
            {
                NotifyValidationErrors(request);
                return false;
            }

            // The status comes from the validity flag alone: true gives "SUCCESS" and false gives
            // "FAIL". The reject reason is stored in both cases, even when it is null.
            dbContext.EmailDeliveryReports.Add(new EmailDeliveryReport
            {
                EtaxNo = request.ETaxNo,
                DocumentNo = request.DocumentNo,
                Email = request.Email,
                JobOrderNo = request.JobOrderNo,
                ResendRequestId = request.ResendRequestId,
                Status = Status(request.IsValidEmail),
                RejectReason = request.RejectReason,
                DateSent = ZonedDateTimeHelper.Now
            });
            return await Commit();
        }

        public async Task<bool> Handle(AddSmsDeliveryReportCommand request, CancellationToken cancellationToken)
        {
            if (!request.IsValid())
            {
                NotifyValidationErrors(request);
                return false;
            }

            dbContext.SmsDeliveryReports.Add(new SmsDeliveryReport
            {
                EtaxNo = request.ETaxNo,
                DocumentNo = request.DocumentNo,
                TelephoneNo = request.TelephoneNo,
                JobOrderNo = request.JobOrderNo,
                ResendRequestId = request.ResendRequestId,
                Status = Status(request.IsValidTelNo),
                RejectReason = request.RejectReason,
                DateSent = ZonedDateTimeHelper.Now
            });
            // FindAsync takes the composite key values in the order the model declares the key;
            // here that is the eTax number, then the document number.
            var detail = await dbContext.JobTaskDetails.FindAsync([request.ETaxNo, request.DocumentNo], cancellationToken);
            // A missing detail is not treated as an error: the SMS report is still committed.
            if (detail != null)
            {
                detail.SmsStatus = Status(request.IsValidTelNo);
            }
            return await Commit();
        }

        /// <summary>
        /// Stores the enum member's name, for example "FAIL", which is the same text the
        /// repository's fail queries compare against.
        /// </summary>
        private static string Status(bool isValid) => (isValid ? DeliveryStatus.SUCCESS : DeliveryStatus.FAIL).ToString();
    }
}
