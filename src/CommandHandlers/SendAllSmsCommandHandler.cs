/*
 * Handles the send-all-SMS command by loading job task details from the repository for the
 * command's company code and date range, then publishing one SMS delivery scheduling integration
 * event per job, carrying its EtaxNo and DocumentNo.
 */
using valdaRia.Core.Domain.Interfaces;
using valdaRia.Delivery.Domain.Commands.Sms;
using valdaRia.Delivery.Domain.IntegrationEvents;
using valdaRia.Domain.Core.Bus;
using valdaRia.Domain.Core.Commands;
using valdaRia.Domain.Core.Interfaces;
using EventBus.Abstractions;
using MediatR;

namespace valdaRia.Delivery.Domain.CommandHandlers
{
    public class SendAllSmsCommandHandler : CommandHandler,
         IRequestHandler<SendAllSmsCommand, bool>
    {
        private readonly IJobTaskDetailRepository jobTaskDetailRepository;
        private readonly IEventBus eventBus;
        public SendAllSmsCommandHandler(IUnitOfWork uow, IMediatorHandler bus,
            valdaRia.Domain.Core.Notifications.IDomainNotificationHandler notifications,
            IEventBus eventBus, IJobTaskDetailRepository jobTaskDetailRepository)
            : base(uow, bus, notifications)
        {
            this.jobTaskDetailRepository = jobTaskDetailRepository;
            this.eventBus = eventBus;
        }

        public async Task<bool> Handle(SendAllSmsCommand request, CancellationToken cancellationToken)
        {
            var jobs = await jobTaskDetailRepository.GetJobSmsFailByCompanyCodeAndDate(request.Command.CompanyCode, request.Command.DateStart, request.Command.DateEnd);
            // All publishes start at once and are awaited together, so if any publish throws, the
            // awaited task faults and the handler throws instead of returning.
            await Task.WhenAll(jobs.Select(job =>
            {
                return eventBus.PublishAsync(new ProcessTaskScheduleSmsDeliveryIntegrationEvent(job.EtaxNo,job.DocumentNo));
            }));
            // The result only says whether any jobs were found, not whether the publishes
            // succeeded; with no jobs, nothing is published and it returns false.
            return jobs.Any();
        }
    }
}
