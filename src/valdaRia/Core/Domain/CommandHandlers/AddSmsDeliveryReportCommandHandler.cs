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
    /// Stores one SMS delivery attempt as an SmsDeliveryReport row: SUCCESS for a valid number,
    /// FAIL with the reject reason for an invalid one.
    /// </summary>
    public class AddSmsDeliveryReportCommandHandler(
        IUnitOfWork uow,
        IMediatorHandler bus,
        IDomainNotificationHandler notifications,
        ValdaRiaDbContext dbContext)
        : CommandHandler(uow, bus, notifications),
        IRequestHandler<AddSmsDeliveryReportCommand, bool>
    {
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
                Status = (request.IsValidTelNo ? DeliveryStatus.SUCCESS : DeliveryStatus.FAIL).ToString(),
                RejectReason = request.RejectReason,
                DateSent = ZonedDateTimeHelper.Now
            });
            return await Commit();
        }
    }
}
