/*
 * Integration event recording a DocOne file-info-list request. The constructor stores the method,
 * the IP address and the document-id list as given. Unlike the download and PDF events, it
 * declares no company or user fields.
 */
using EventBus.Events;

namespace valdaRia.Delivery.Domain.IntegrationEvents;

public class DocOneAccessLogGetFileInfoListIntegrationEvent : IntegrationEvent
{
    public DocOneAccessLogGetFileInfoListIntegrationEvent(string method, string ipAddress, List<int> docIds)
    {
        Method = method;
        IpAddress = ipAddress;
        DocIds = docIds;
    }
    public string Method { get; set; }
    public string IpAddress { get; set; }
    public List<int> DocIds { get; set; }
}
