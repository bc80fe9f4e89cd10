/*
 * Maps eleven delivery-related bus events onto mediator commands. Most handlers copy selected
 * event fields into a new command, and the resend handler fills a command through its properties
 * instead. Each returns the mediator's task directly, so faults and completion go to the bus
 * caller. One mediator, resolved in the constructor from the base class's scope, is shared by all
 * handlers.
 */
using valdaRia.Core.Domain.EventHandlers;
using valdaRia.Delivery.Domain.IntegrationEvents;
using valdaRia.Domain.Core.Bus;
using EventBus.Abstractions;
using System.Threading.Tasks;
using valdaRia.Delivery.Domain.Commands.Delivery;
using valdaRia.Delivery.Domain.Commands.DocOne;
using valdaRia.Delivery.Domain.Commands.EbXmls;
using valdaRia.Delivery.Domain.Commands.Emails;
using valdaRia.Delivery.Domain.Commands.Prints;
using valdaRia.Delivery.Domain.Commands.Sms;
using valdaRia.Delivery.Domain.Events;
using EventBus.Events;
using Microsoft.Extensions.DependencyInjection;

namespace valdaRia.Delivery.Domain.IntegrationEventHandlers;

public class ProcessTaskDeliveryIntegrationEventHandler : IntegrationEventHandler,
                                                          IIntegrationEventHandler<ProcessTaskEmailDeliveryIntegrationEvent>,
                                                          IIntegrationEventHandler<ProcessTaskScheduleEmailDeliveryIntegrationEvent>,
                                                          IIntegrationEventHandler<ProcessTaskSmsDeliveryIntegrationEvent>,
                                                          IIntegrationEventHandler<ProcessTaskScheduleSmsDeliveryIntegrationEvent>,
                                                          IIntegrationEventHandler<ProcessTaskPrintDeliveryIntegrationEvent>,
                                                          IIntegrationEventHandler<ProcessTaskDocOneIntegrationEvent>,
                                                          IIntegrationEventHandler<ProcessTaskTransferRdIntegrationEvent>,
                                                          IIntegrationEventHandler<ProcessTaskTransferRdScheduleIntegrationEvent>,
                                                          IIntegrationEventHandler<ResendRequestIntegrationEvent>,
                                                          IIntegrationEventHandler<ProcessTaskTransferRdCustomEvent>,
                                                          IIntegrationEventHandler<IntegrationEvents.ProcessTaskRetryEmailDeliveryEvent>
{
    private readonly IMediatorHandler mediator;
    public ProcessTaskDeliveryIntegrationEventHandler(
        IEventBus bus,
        IServiceScopeFactory serviceScopeFactory
    ) : base(bus, serviceScopeFactory)
    {
        mediator = ServiceScope.ServiceProvider.GetRequiredService<IMediatorHandler>();
    }

    /// <summary>
    /// Only ETaxNo is passed on; the command itself has to find the rest of the data.
    /// </summary>
    public Task Handle(ProcessTaskEmailDeliveryIntegrationEvent @event)
    {
        return mediator.SendCommand(new ProcessTaskEmailDeliveryCommand(@event.ETaxNo));
    }

    /// <summary>
    /// The scheduled variant adds DocumentNo and Language to the ETaxNo that the immediate email
    /// command carries.
    /// </summary>
    public Task Handle(ProcessTaskScheduleEmailDeliveryIntegrationEvent @event)
    {
        return mediator.SendCommand(new ProcessTaskScheduleEmailDeliveryCommand(@event.ETaxNo, @event.DocumentNo, @event.Language));
    }

    public Task Handle(ProcessTaskSmsDeliveryIntegrationEvent @event)
    {
        return mediator.SendCommand(new ProcessTaskSmsDeliveryCommand(@event.ETaxNo));
    }

    public Task Handle(ProcessTaskScheduleSmsDeliveryIntegrationEvent @event)
    {
        return mediator.SendCommand(new ProcessTaskScheduleSmsDeliveryCommand(@event.ETaxNo, @event.DocumentNo));
    }

    public Task Handle(ProcessTaskPrintDeliveryIntegrationEvent @event)
    {
        // All four print fields are passed through as they arrive, in the command's constructor
        // order.
        return mediator.SendCommand(new ProcessTaskPrintDeliveryCommand(@event.ETaxNo, @event.DocumentNo, @event.PrintNo, @event.DateCycle));
    }

    public Task Handle(ProcessTaskTransferRdIntegrationEvent @event)
    {
        return mediator.SendCommand(new ProcessTaskTransferRdCommand(@event.ETaxNo));
    }

    public Task Handle(ProcessTaskTransferRdScheduleIntegrationEvent @event)
    {
        // Dates arrive as strings and go through unparsed. ProductCode and TemplateNo may be null
        // and are passed on as null.
        return mediator.SendCommand(new ProcessTaskTransferRdScheduleCommand(@event.CompanyCode, @event.DateBegin, @event.DateEnd, @event.ProductCode, @event.TemplateNo));
    }

    public Task Handle(ProcessTaskDocOneIntegrationEvent @event)
    {
        // The DocOne file from the event is handed to the command alongside ETaxNo.
        return mediator.SendCommand(new ProcessTaskDocOneCommand(@event.ETaxNo, @event.DocOneFile));
    }

    public Task Handle(ResendRequestIntegrationEvent @event)
    {
        // The event's JobTaskDetails become the command's Documents, and the other three fields
        // keep their names.
        return mediator.SendCommand(new ProcessDeliveryResendRequestCommand
        {
            DeliveryInfo = @event.DeliveryInfo,
            DeliveryMethod = @event.DeliveryMethod,
            ResendRequestId = @event.ResendRequestId,
            Documents = @event.JobTaskDetails
        });
    }

    public Task Handle(ProcessTaskTransferRdCustomEvent @event)
    {
        // Unlike the scheduled transfer, this one carries DateTime values and no product or
        // template filter.
        return mediator.SendCommand(new ProcessTaskTransferRdCustomCommand(@event.CompanyCode, @event.DateStart, @event.DateEnd));
    }

    /// <summary>
    /// The qualified name pins the event type to the IntegrationEvents namespace.
    /// </summary>
    public Task Handle(IntegrationEvents.ProcessTaskRetryEmailDeliveryEvent @event)
    {
        // The command takes nothing from the event, which serves only as a trigger.
        return mediator.SendCommand(new ProcessTaskRetryEmailDeliveryCommand());
    }
}
