/*
 * Integration event type carrying no data of its own.
 */
using EventBus.Events;

namespace valdaRia.Delivery.Domain.IntegrationEventHandlers
{
    public class ProcessTaskRetryEmailDeliveryEventHandler: IntegrationEvent
    {
        /// <summary>
        /// Private: only this class's own code can construct it.
        /// </summary>
        private ProcessTaskRetryEmailDeliveryEventHandler()
        {

        }
    }
}
