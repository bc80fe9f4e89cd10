/*
 * A bus message for an ebXML upload. Both checks default to true, the protected setters leave
 * values fixed after construction except in subclasses, and the handler wraps the whole event in
 * its command.
 */
using EventBus.Events;

namespace valdaRia.Delivery.Domain.IntegrationEvents;

public class UploadEbXmlIntegrationEvent : IntegrationEvent
{
    public string ETaxNo { get; protected set; }
    public string DocumentNo { get; protected set; }
    public bool CheckRegistration { get; protected set; }
    public bool CheckCertificate { get; protected set; }

    public UploadEbXmlIntegrationEvent(string eTaxNo, string documentNo, bool checkRegistration = true, bool checkCertificate = true)
    {
        ETaxNo = eTaxNo;
        DocumentNo = documentNo;
        CheckRegistration = checkRegistration;
        CheckCertificate = checkCertificate;
    }
}
