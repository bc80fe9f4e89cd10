using valdaRia.Delivery.Domain.IntegrationEvents;
using valdaRia.Delivery.Domain.Validations.DocOne;
using valdaRia.Domain.Core.Commands;
using System.Collections.Generic;

namespace valdaRia.Delivery.Domain.Commands.DocOne
{
    /// <summary>
    /// Unlike the other access-log commands, this carries no company or username, and its handler
    /// writes no log.
    /// </summary>
    public class DocOneAccessLogGetFileInfoListCommand : Command
    {
        public string Method { get; protected set; }
        public string IpAddress { get; protected set; }
        public List<int> DocIds { get; protected set; }

        public DocOneAccessLogGetFileInfoListCommand(DocOneAccessLogGetFileInfoListIntegrationEvent @event)
        {
            Method = @event.Method;
            IpAddress = @event.IpAddress;
            DocIds = @event.DocIds;
        }
        public DocOneAccessLogGetFileInfoListCommand(string method, string ipAddress, List<int> docIds)
        {
            Method = method;
            IpAddress = ipAddress;
            DocIds = docIds;
        }

        public override bool IsValid()
        {
            ValidationResult = new DocOneAccessLogGetFileInfoListValidation().Validate(this);
            return ValidationResult.IsValid;
        }
    }
}
