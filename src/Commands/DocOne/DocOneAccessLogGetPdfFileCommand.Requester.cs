/*
 * Adds company code and username to the PDF access-log command, taken either from its integration
 * event or from explicit arguments. The handler uses them for the key lookup and the log row.
 */
using valdaRia.Delivery.Domain.IntegrationEvents;
using valdaRia.Delivery.Domain.Validations.DocOne;
using valdaRia.Domain.Core.Commands;
using System.Collections.Generic;

namespace valdaRia.Delivery.Domain.Commands.DocOne
{
    public partial class DocOneAccessLogGetPdfFileCommand : Command
    {
        public string CompanyCode { get; protected set; }
        public string Username { get; protected set; }

        public DocOneAccessLogGetPdfFileCommand(DocOneAccessLogGetPdfFileIntegrationEvent @event)
            : this(@event.Method, @event.IpAddress, @event.DocIds)
        {
            CompanyCode = @event.CompanyCode;
            Username = @event.Username;
        }
        /// <summary>
        /// Document ids come last here, after company code and username, unlike the download
        /// command's order, so positional calls cannot be copied between the two.
        /// </summary>
        public DocOneAccessLogGetPdfFileCommand(string method, string ipAddress, string companyCode, string username, List<int> docIds)
            : this(method, ipAddress, docIds)
        {
            CompanyCode = companyCode;
            Username = username;
        }
    }
}
