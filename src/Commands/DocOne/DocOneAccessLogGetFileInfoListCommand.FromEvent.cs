/*
 * Lets the file-info-list access-log command be built from its integration event by passing
 * method, IP address and document ids to the three-argument constructor.
 */
using valdaRia.Delivery.Domain.IntegrationEvents;
using valdaRia.Delivery.Domain.Validations.DocOne;
using valdaRia.Domain.Core.Commands;
using System.Collections.Generic;

namespace valdaRia.Delivery.Domain.Commands.DocOne
{
    public partial class DocOneAccessLogGetFileInfoListCommand : Command
    {
        public DocOneAccessLogGetFileInfoListCommand(DocOneAccessLogGetFileInfoListIntegrationEvent @event)
            : this(@event.Method, @event.IpAddress, @event.DocIds)
        {
        }
    }
}
