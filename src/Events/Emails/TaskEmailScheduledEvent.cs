/*
 * Domain event raised with an e-tax number, which becomes its AggregateId.
 */
using valdaRia.Domain.Core.Events;

namespace valdaRia.Delivery.Domain.Events.Emails;

public class TaskEmailScheduledEvent: Event
{
    public TaskEmailScheduledEvent(string eTaxNo)
    {
        AggregateId = eTaxNo;
    }
}
