/*
 * Base of the mediator events. Each event records its runtime type name and its local creation
 * time; AggregateId is left to derived types.
 */
using MediatR;

namespace valdaRia.Domain.Core.Events
{
    public abstract class Event : INotification
    {
        protected Event()
        {
            MessageType = GetType().Name;
            Timestamp = DateTime.Now;
        }

        public string MessageType { get; protected set; }

        public string AggregateId { get; protected set; }

        public DateTime Timestamp { get; private set; }
    }
}
