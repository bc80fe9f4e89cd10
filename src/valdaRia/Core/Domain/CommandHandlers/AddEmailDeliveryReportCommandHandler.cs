using MediatR;
using valdaRia.Core.Domain.Commands;
using valdaRia.Core.Domain.Interfaces;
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
    /// Records one email delivery of a document to one address: SUCCESS for a valid address, FAIL
    /// otherwise.
    /// </summary>
    public class AddEmailDeliveryReportCommandHandler(
        IUnitOfWork uow,
        IMediatorHandler bus,
        IDomainNotificationHandler notifications,
        IEmailDeliveryReportRepository emailDeliveryReportRepository)
        : CommandHandler(uow, bus, notifications),
        IRequestHandler<AddEmailDeliveryReportCommand, bool>
    {
        public async Task<bool> Handle(AddEmailDeliveryReportCommand request, CancellationToken cancellationToken)
        {
            if (!request.IsValid())
            {
                NotifyValidationErrors(request);
                return false;
            }

            emailDeliveryReportRepository.Add(new EmailDeliveryReport
            {
                EtaxNo = request.ETaxNo,
                DocumentNo = request.DocumentNo,
                Email = request.Email,
                JobOrderNo = request.JobOrderNo,
                ResendRequestId = request.ResendRequestId,
                Status = (request.IsValidEmail ? DeliveryStatus.SUCCESS : DeliveryStatus.FAIL).ToString(),
                RejectReason = request.RejectReason,
                DateSent = ZonedDateTimeHelper.Now
            });
            return await Commit();
        }
    }
}
