/*
 * Forwards each UploadEbXmlIntegrationEvent from the bus to the mediator as an UploadEbXmlCommand
 * wrapping the whole event. The command's task is returned directly, so a failure reaches the bus
 * caller.
 */
using valdaRia.Core.Domain.EventHandlers;
using valdaRia.Domain.Core.Bus;
using System.Threading.Tasks;
using EventBus.Abstractions;
using valdaRia.Delivery.Domain.Commands.EbXmls;
using valdaRia.Delivery.Domain.IntegrationEvents;
using Microsoft.Extensions.DependencyInjection;

namespace valdaRia.Delivery.Domain.IntegrationEventHandlers;

public class EbXmlIntegrationEventHandler : IntegrationEventHandler, IIntegrationEventHandler<UploadEbXmlIntegrationEvent>
{
    private readonly IMediatorHandler mediator;
    public EbXmlIntegrationEventHandler(
        IEventBus bus,
        IServiceScopeFactory serviceScopeFactory
    ) : base(bus, serviceScopeFactory)
    {
        mediator = ServiceScope.ServiceProvider.GetRequiredService<IMediatorHandler>();
    }

    public Task Handle(UploadEbXmlIntegrationEvent @event)
    {
        return mediator.SendCommand(new UploadEbXmlCommand(@event));
    }
}
