using valdaRia.Delivery.Domain.IntegrationEvents;
using valdaRia.Delivery.Domain.Validations.DocOne;
using valdaRia.Domain.Core.Commands;
using System.Collections.Generic;

namespace valdaRia.Delivery.Domain.Commands.DocOne
{
    public class DocOneAccessLogGetPdfFileCommand : Command
    {
        public string Method { get; protected set; }
        public string IpAddress { get; protected set; }
        public string CompanyCode { get; protected set; }
        public string Username { get; protected set; }
        /// <summary>
        /// The ids are serialised as the log parameters; the first one becomes the reference for a
        /// "SingleDownload".
        /// </summary>
        public List<int> DocIds { get; protected set; }

        public DocOneAccessLogGetPdfFileCommand(DocOneAccessLogGetPdfFileIntegrationEvent @event)
        {
            Method = @event.Method;
            IpAddress = @event.IpAddress;
            CompanyCode = @event.CompanyCode;
            Username = @event.Username;
            DocIds = @event.DocIds;
        }
        public DocOneAccessLogGetPdfFileCommand(string method, string ipAddress, string companyCode, string username, List<int> docIds)
        {
            Method = method;
            IpAddress = ipAddress;
            CompanyCode = companyCode;
            Username = username;
            DocIds = docIds;
        }

        public override bool IsValid()
        {
            ValidationResult = new DocOneAccessLogGetPdfFileValidation().Validate(this);
            return ValidationResult.IsValid;
        }
    }
}
