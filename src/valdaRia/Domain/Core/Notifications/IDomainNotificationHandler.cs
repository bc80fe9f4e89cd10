using MediatR;

namespace valdaRia.Domain.Core.Notifications
{
    public interface IDomainNotificationHandler : INotificationHandler<DomainNotification>
    {
        bool HasNotifications();

        List<DomainNotification> GetNotifications();

        void Clear();
    }
}
