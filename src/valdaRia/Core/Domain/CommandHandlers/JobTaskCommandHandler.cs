/*
 * Handles two commands that each set one field on a stored row: the job order number on a job task
 * and the conversation id on a job task detail. Each handler validates its command and loads the
 * row through its repository. When the row is missing, it sends a not-found error and returns
 * false; otherwise it changes the tracked row and commits.
 */
using MediatR;
using valdaRia.Core.Domain.Commands;
using valdaRia.Core.Domain.Interfaces;
using valdaRia.Domain.Core.Bus;
using valdaRia.Domain.Core.Commands;
using valdaRia.Domain.Core.Interfaces;
using valdaRia.Domain.Core.Notifications;

namespace valdaRia.Core.Domain.CommandHandlers
{
    /// <summary>
    /// Stamps a job task with its eDoc job order number and a document with its conversation id.
    /// </summary>
    public class JobTaskCommandHandler(
        IUnitOfWork uow,
        IMediatorHandler bus,
        IDomainNotificationHandler notifications,
        IJobTaskRepository jobTaskRepository,
        IJobTaskDetailRepository jobTaskDetailRepository)
        : CommandHandler(uow, bus, notifications),
        IRequestHandler<SetJobTaskJobOrderNoCommand, bool>,
        IRequestHandler<SetJobTaskDetailConversationIdCommand, bool>
    {
        public async Task<bool> Handle(SetJobTaskJobOrderNoCommand request, CancellationToken cancellationToken)
        {
            if (!request.IsValid())
            {
                NotifyValidationErrors(request);
                return false;
            }

            // The row comes back tracked, so Commit saves the assignment below without a call to
            // Update.
            var jobTask = await jobTaskRepository.GetByIdAsync(request.ETaxNo);
            if (jobTask == null)
            {
                NotifyError(nameof(SetJobTaskJobOrderNoCommand), "JobTask not found");
                return false;
            }

            // Any existing job order number is overwritten.
            jobTask.JobOrderNo = request.JobOrderNo;
            return await Commit();
        }

        public async Task<bool> Handle(SetJobTaskDetailConversationIdCommand request, CancellationToken cancellationToken)
        {
            if (!request.IsValid())
            {
                NotifyValidationErrors(request);
                return false;
            }

            // GetByKey returns null unless both numbers match one detail.
            var jobTaskDetail = await jobTaskDetailRepository.GetByKey(request.ETaxNo, request.DocumentNo);
            if (jobTaskDetail == null)
            {
                NotifyError(nameof(SetJobTaskDetailConversationIdCommand), "JobTaskDetail not found");
                return false;
            }

            // Any existing conversation id is overwritten.
            jobTaskDetail.ConversationId = request.ConversationId;
            return await Commit();
        }
    }
}
