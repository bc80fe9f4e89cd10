/*
 * Turns three access-log events from the bus into mediator commands. Each Handle wraps the whole
 * incoming event in its matching command and returns the mediator's task directly, so completion
 * and faults pass straight back to the bus caller. One mediator, resolved in the constructor,
 * serves all three handlers.
 */
using valdaRia.Core.Domain.EventHandlers;
using valdaRia.Domain.Core.Bus;
using System.Threading.Tasks;
using EventBus.Abstractions;
using valdaRia.Delivery.Domain.Commands.DocOne;
using valdaRia.Delivery.Domain.IntegrationEvents;
using Microsoft.Extensions.DependencyInjection;

namespace valdaRia.Delivery.Domain.IntegrationEventHandlers;

public class DocOneAccessLogIntegrationEventHandler : IntegrationEventHandler, IIntegrationEventHandler<DocOneAccessLogDownloadIntegrationEvent>,
    IIntegrationEventHandler<DocOneAccessLogGetPdfFileIntegrationEvent>, IIntegrationEventHandler<DocOneAccessLogGetFileInfoListIntegrationEvent>
{
    private readonly IMediatorHandler mediator;
    public DocOneAccessLogIntegrationEventHandler(
        IEventBus bus,
        IServiceScopeFactory serviceScopeFactory
    ) : base(bus, serviceScopeFactory)
    {
        // The mediator comes from the ServiceScope the base class exposes, not from the
        // constructor parameters, so it exists once the base constructor has run.
        mediator = ServiceScope.ServiceProvider.GetRequiredService<IMediatorHandler>();
    }

    public Task Handle(DocOneAccessLogDownloadIntegrationEvent @event)
    {
        return mediator.SendCommand(new DocOneAccessLogDownloadCommand(@event));
    }

    public Task Handle(DocOneAccessLogGetPdfFileIntegrationEvent @event)
    {
        return mediator.SendCommand(new DocOneAccessLogGetPdfFileCommand(@event));
    }

    public Task Handle(DocOneAccessLogGetFileInfoListIntegrationEvent @event)
    {
        return mediator.SendCommand(new DocOneAccessLogGetFileInfoListCommand(@event));
    }
}
