/*
 * MediatR handler that queues email delivery again for a batch of job task details. It asks the
 * repository for the details matching the command's company code and date range. It then publishes
 * one scheduled email delivery integration event for each detail on the event bus, and all
 * publishes run together. It reports whether any detail was found.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using valdaRia.Core.Domain.Commands;
using valdaRia.Core.Domain.Interfaces;
using valdaRia.Delivery.Domain.IntegrationEvents;
using valdaRia.Domain.Core.Bus;
using valdaRia.Domain.Core.Commands;
using valdaRia.Domain.Core.Notifications;
using valdaRia.Domain.Core.Interfaces;
using EventBus.Abstractions;
using MediatR;

namespace valdaRia.Core.Domain.CommandHandlers
{
    public class SendAllEmailHandler : CommandHandler, IRequestHandler<SendAllEmailCommand, bool>
    {
        readonly IJobTaskDetailRepository jobTaskDetailRepository;

        readonly IEventBus eventBus;

        public SendAllEmailHandler(IUnitOfWork uow, IMediatorHandler bus, IDomainNotificationHandler notifications, IEventBus eventBus, IJobTaskDetailRepository jobTaskDetailRepository)
            : base(uow, bus, notifications)
        {
            this.jobTaskDetailRepository = jobTaskDetailRepository;
            this.eventBus = eventBus;
        }

        public async Task<bool> Handle(SendAllEmailCommand request, CancellationToken cancellationToken)
        {
            var jobs = await jobTaskDetailRepository.GetJobEmailFailByCompanyCodeAndDate(
                request.Command.CompanyCode,
                request.Command.DateStart,
                request.Command.DateEnd);

            // Every publish starts before any of them is awaited. If any publish faults, WhenAll
            // rethrows and the handler fails. Each event gets the job's EtaxNo and DocumentNo,
            // with null as the third argument.
            await Task.WhenAll(jobs.Select(job =>                
                eventBus.PublishAsync(new ProcessTaskScheduleEmailDeliveryIntegrationEvent(
                    job.EtaxNo,
                    job.DocumentNo,
                    null))
            ));

            // Returns true when at least one job was found and published, and false for an empty
            // result.
            return jobs.Any();
        }
    }
}
