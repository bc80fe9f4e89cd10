using valdaRia.Delivery.Domain.IntegrationEvents;
using valdaRia.Delivery.Domain.Validations.DocOne;
using valdaRia.Domain.Core.Commands;
using System.Collections.Generic;

namespace valdaRia.Delivery.Domain.Commands.DocOne
{
    /// <summary>
    /// Carries the data for one access-log entry; CompanyCode selects the customer's archive key.
    /// </summary>
    public class DocOneAccessLogDownloadCommand : Command
    {
        public string Method { get; protected set; }
        public string IpAddress { get; protected set; }
        /// <summary>
        /// For a "SingleDownload" method the handler uses the first id as the log reference.
        /// </summary>
        public List<int> DocIds { get; protected set; }
        public string CompanyCode { get; protected set; }
        public string Username { get; protected set; }

        public DocOneAccessLogDownloadCommand(DocOneAccessLogDownloadIntegrationEvent @event)
        {
            Method = @event.Method;
            IpAddress = @event.IpAddress;
            DocIds = @event.DocIds;
            CompanyCode = @event.CompanyCode;
            Username = @event.Username;
        }
        /// <summary>
        /// Same fields as the event constructor, for callers without an event.
        /// </summary>
        public DocOneAccessLogDownloadCommand(string method, string ipAddress, List<int> docIds, string companyCode, string username)
        {
            Method = method;
            IpAddress = ipAddress;
            DocIds = docIds;
            CompanyCode = companyCode;
            Username = username;
        }

        public override bool IsValid()
        {
            ValidationResult = new DocOneAccessLogDownloadValidation().Validate(this);
            return ValidationResult.IsValid;
        }

    }
}
