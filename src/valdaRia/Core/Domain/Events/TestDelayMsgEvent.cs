/*
 * Defines an integration event whose only payload is a text message.
 */
using EventBus.Events;

namespace valdaRia.Core.Domain.Events
{
    public class TestDelayMsgEvent : IntegrationEvent
    {
        public string Message { get; set; }
    }
}
