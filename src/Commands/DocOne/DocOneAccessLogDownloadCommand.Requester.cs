/*
 * Adds the requesting company code and username to the download access-log command. The handler
 * uses the company code for the API key lookup and the username in the log row.
 */
using valdaRia.Delivery.Domain.IntegrationEvents;
using valdaRia.Delivery.Domain.Validations.DocOne;
using valdaRia.Domain.Core.Commands;
using System.Collections.Generic;

namespace valdaRia.Delivery.Domain.Commands.DocOne
{
    public partial class DocOneAccessLogDownloadCommand : Command
    {
        public string CompanyCode { get; protected set; }
        public string Username { get; protected set; }

        /// <summary>
        /// Passes method, IP address and document ids through the three-argument constructor, then
        /// copies company code and username from the integration event.
        /// </summary>
        public DocOneAccessLogDownloadCommand(DocOneAccessLogDownloadIntegrationEvent @event)
            : this(@event.Method, @event.IpAddress, @event.DocIds)
        {
            CompanyCode = @event.CompanyCode;
            Username = @event.Username;
        }
        public DocOneAccessLogDownloadCommand(string method, string ipAddress, List<int> docIds, string companyCode, string username)
            : this(method, ipAddress, docIds)
        {
            CompanyCode = companyCode;
            Username = username;
        }

    }
}
