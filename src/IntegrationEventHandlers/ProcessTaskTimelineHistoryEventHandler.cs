/*
 * Records a system timeline entry for each ProcessTaskTimelineHistoryEvent. It passes every event
 * field in order to the history service, with null as the final argument. The service is injected
 * directly rather than resolved from a scope, and the call is awaited, so a failure reaches the
 * bus.
 */
using EventBus.Abstractions;
using valdaRia.Core.Domain.Interfaces;
using valdaRia.Delivery.Domain.IntegrationEvents;
using System.Threading.Tasks;

namespace valdaRia.Delivery.Domain.IntegrationEventHandlers;

public class ProcessTaskTimelineHistoryEventHandler : IIntegrationEventHandler<ProcessTaskTimelineHistoryEvent>
{
    public readonly IJobTaskDetailHistoryService jobTaskDetailHistoryService;

    public ProcessTaskTimelineHistoryEventHandler(IJobTaskDetailHistoryService jobTaskDetailHistoryService)
    {
        this.jobTaskDetailHistoryService = jobTaskDetailHistoryService;
    }

    public async Task Handle(ProcessTaskTimelineHistoryEvent @event)
    {
        await jobTaskDetailHistoryService
            .InsertTimelineFromSystemAsync(@event.ETaxNo, @event.DocumentNo, @event.DocType, @event.CompanyCode, @event.HistoryType, @event.UserType, @event.Data, @event.Description, null);
    }
}
