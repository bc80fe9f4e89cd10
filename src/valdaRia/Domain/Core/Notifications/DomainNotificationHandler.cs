namespace valdaRia.Domain.Core.Notifications
{
    /// <summary>
    /// Collects the domain notifications of one scope.
    /// </summary>
    public class DomainNotificationHandler : IDomainNotificationHandler
    {
        private readonly List<DomainNotification> notifications = new();

        public Task Handle(DomainNotification notification, CancellationToken cancellationToken)
        {
            lock (notifications)
            {
                notifications.Add(notification);
            }
            return Task.CompletedTask;
        }

        public bool HasNotifications() => GetNotifications().Count > 0;

        public List<DomainNotification> GetNotifications()
        {
            lock (notifications)
            {
                return notifications.ToList();
            }
        }

        public void Clear()
        {
            lock (notifications)
            {
                notifications.Clear();
            }
        }
    }
}
