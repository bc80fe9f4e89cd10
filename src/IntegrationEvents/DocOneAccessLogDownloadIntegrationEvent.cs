/*
 * Integration event recording a DocOne download request. The constructor stores the method, the IP
 * address and the passed document-id list as given, without copying the list. CompanyCode,
 * Username and UserId stay null until they are assigned through their setters.
 */
using valdaRia.Core.Domain.Events;
using EventBus.Events;

namespace valdaRia.Delivery.Domain.IntegrationEvents;

public class DocOneAccessLogDownloadIntegrationEvent : IntegrationEvent, IETaxGoIntegrationEvent
{
    public DocOneAccessLogDownloadIntegrationEvent(string method, string ipAddress, List<int> docIds)
    {
        Method = method;
        IpAddress = ipAddress;
        DocIds = docIds;
    }
    public string Method { get; set; }

    public string IpAddress { get; set; }

    public List<int> DocIds { get; set; }
    public string CompanyCode { get; set; }
    public string Username { get; set; }
    public string UserId { get; set; }
}
