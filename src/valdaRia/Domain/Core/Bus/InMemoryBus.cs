/*
 * Routes commands and events through MediatR. Commands go straight to mediator.Send, and their
 * handler's boolean comes back. Events are switched on their runtime type: domain notifications
 * and stored events each take their own path, and any other event is published to MediatR
 * notification handlers.
 */
using MediatR;
using valdaRia.Domain.Core.Models;
using valdaRia.Domain.Core.Commands;
using valdaRia.Domain.Core.Events;
using valdaRia.Domain.Core.Notifications;

namespace valdaRia.Domain.Core.Bus
{
    /// <summary>
    /// Sends commands through MediatR; a domain notification goes to the scope's notification
    /// handler and a stored event is saved to the StoredEvents table.
    /// </summary>
    public class InMemoryBus : IMediatorHandler
    {
        private readonly IMediator mediator;
        private readonly IDomainNotificationHandler notifications;
        /// <summary>
        /// Used only for stored events, which are saved as soon as they are raised.
        /// </summary>
        private readonly ValdaRiaDbContext dbContext;

        public InMemoryBus(IMediator mediator, IDomainNotificationHandler notifications, ValdaRiaDbContext dbContext)
        {
            this.mediator = mediator;
            this.notifications = notifications;
            this.dbContext = dbContext;
        }

        public Task<bool> SendCommand<T>(T command) where T : Command
        {
            return mediator.Send(command);
        }

        public async Task RaiseEvent<T>(T @event) where T : Event
        {
            switch (@event)
            {
                case DomainNotification notification:
                    // Notifications bypass MediatR and go to the injected handler, the same kind
                    // of handler CommandHandler.Commit checks before saving.
                    await notifications.Handle(notification, CancellationToken.None);
                    break;
                case StoredEvent storedEvent:
                    dbContext.StoredEvents.Add(storedEvent);
                    // Saves every change this context is tracking, not only the stored event.
                    await dbContext.SaveChangesAsync();
                    break;
                default:
                    // Any other event goes to every registered INotificationHandler for its type.
                    await mediator.Publish(@event);
                    break;
            }
        }
    }
}
