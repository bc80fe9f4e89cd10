/*
 * Gives delivery command handlers a common base that hands the unit of work, mediator bus and
 * notification handler to CommandHandler and adds nothing else.
 */
using valdaRia.Domain.Core.Bus;
using valdaRia.Domain.Core.Commands;
using valdaRia.Domain.Core.Notifications;
using valdaRia.Domain.Core.Interfaces;

namespace valdaRia.Delivery.Domain.CommandHandlers
{
    public class DeliveryCommandHandler : CommandHandler
    {
        public DeliveryCommandHandler(
            IUnitOfWork uow,
            IMediatorHandler bus,
            IDomainNotificationHandler notifications)
            : base(uow, bus, notifications)
        {
        }

    }

}
