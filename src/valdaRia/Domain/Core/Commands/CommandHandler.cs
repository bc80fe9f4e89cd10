/*
 * Shared base for command handlers. Derived handlers report validation errors and other failures
 * as domain notifications through the bus. Commit then declines to write the unit of work while
 * any notification is held, so a single reported error stops the whole save until
 * ClearNotification runs.
 */
using valdaRia.Domain.Core.Bus;
using valdaRia.Domain.Core.Interfaces;
using valdaRia.Domain.Core.Notifications;

namespace valdaRia.Domain.Core.Commands
{
    /// <summary>
    /// Base of the command handlers: raises domain notifications and commits the unit of work only
    /// while no notification stands.
    /// </summary>
    public class CommandHandler
    {
        private readonly IUnitOfWork uow;
        private readonly IDomainNotificationHandler notifications;

        public CommandHandler(IUnitOfWork uow, IMediatorHandler bus, IDomainNotificationHandler notifications)
        {
            this.uow = uow;
            this.notifications = notifications;
            Bus = bus;
        }

        protected IMediatorHandler Bus { get; }

        protected void NotifyValidationErrors(Command message)
        {
            // A null command, or one whose ValidationResult was never set, raises nothing.
            if (message?.ValidationResult == null)
            {
                return;
            }

            foreach (var error in message.ValidationResult.Errors)
            {
                // Raises one notification per validation error, keyed by the command's class name.
                Bus.RaiseEvent(new DomainNotification(message.GetType().Name, error.ErrorMessage));
            }
        }

        protected void NotifyError(string key, string message)
        {
            Bus.RaiseEvent(new DomainNotification(key, message));
        }

        /// <summary>
        /// Drops the held notifications, after which Commit can save again.
        /// </summary>
        protected void ClearNotification()
        {
            notifications.Clear();
        }

        public async Task<bool> Commit()
        {
            // Returns false without touching the unit of work.
            if (notifications.HasNotifications())
            {
                return false;
            }

            return await uow.Commit();
        }
    }
}
