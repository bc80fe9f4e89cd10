/*
 * Forwards each UploadExternalSftpIntegrationEvent from the bus to the mediator as an
 * UploadExternalSftpCommand built from the whole event. The mediator is resolved once from the
 * base class's ServiceScope, and the command's task is returned unawaited.
 */
using valdaRia.Core.Domain.EventHandlers;
using valdaRia.Domain.Core.Bus;
using System.Threading.Tasks;
using EventBus.Abstractions;
using valdaRia.Delivery.Domain.Commands.ExternalSftp;
using valdaRia.Delivery.Domain.IntegrationEvents;
using Microsoft.Extensions.DependencyInjection;

namespace valdaRia.Delivery.Domain.IntegrationEventHandlers;

public class ExternalSftpIntegrationEventHandler : IntegrationEventHandler, IIntegrationEventHandler<UploadExternalSftpIntegrationEvent>
{
    private readonly IMediatorHandler mediator;
    public ExternalSftpIntegrationEventHandler(
        IEventBus bus,
        IServiceScopeFactory serviceScopeFactory
    ) : base(bus, serviceScopeFactory)
    {
        mediator = ServiceScope.ServiceProvider.GetRequiredService<IMediatorHandler>();
    }

    public Task Handle(UploadExternalSftpIntegrationEvent @event)
    {
        return mediator.SendCommand(new UploadExternalSftpCommand(@event));
    }
}
