/*
 * Marks an email as resent. It looks up the delivery report by ETaxNo and DocumentNo and, if one
 * exists, sets the status to RESEND in both the report store and the job task detail store. It
 * returns false when no report is found.
 */
using valdaRia.Core.Domain.Interfaces;
using valdaRia.Core.Domain.Models.Enums;
using MediatR;
using valdaRia.Delivery.Domain.Commands.Emails;

namespace valdaRia.Delivery.Domain.CommandHandlers;

public class UpdateResendEmailStatusHandler(
    IEmailDeliveryReportRepository emailDeliveryReportRepository,
    IJobTaskDetailRepository jobTaskDetailRepository) : IRequestHandler<UpdateResendEmailStatusCommand, bool>
{
    private readonly IEmailDeliveryReportRepository _emailDeliveryReportRepository = emailDeliveryReportRepository;
    private readonly IJobTaskDetailRepository _jobTaskDetailRepository = jobTaskDetailRepository;

    public async Task<bool> Handle(UpdateResendEmailStatusCommand request, CancellationToken cancellationToken)
    {
        var infoReport = await _emailDeliveryReportRepository.GetReportByETaxNoAndDocumentNo(request.ETaxNo, request.DocumentNo);
        // With no report, the handler returns before either update, so neither store changes.
        if (infoReport == null)
        {
            return false;
        }

        await _emailDeliveryReportRepository.UpdateEmailStatusReport(request.ETaxNo, request.DocumentNo, DeliveryStatus.RESEND);
        // The job task detail gets the same status, keeping both records in step. If the first
        // update throws, this line never runs.
        await _jobTaskDetailRepository.UpdateEmailStatusReport(request.ETaxNo, request.DocumentNo, DeliveryStatus.RESEND);
        return true;
    }
}
