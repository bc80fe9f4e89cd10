namespace valdaRia.Domain.Core.Events
{
    /// <summary>
    /// A delivery outcome kept in the StoredEvents table: its message type, kind, message and data.
    /// </summary>
    public class StoredEvent : Event
    {
        public StoredEvent(string messageType, EventTypes eventType, string message, object data)
        {
            MessageType = messageType;
            EventType = eventType;
            Message = message;
            Data = data?.ToString();
            AggregateId = Data;
        }

        protected StoredEvent()
        {
        }

        public int Id { get; private set; }

        public EventTypes EventType { get; private set; }

        public string Message { get; private set; }

        public string Data { get; private set; }
    }
}
