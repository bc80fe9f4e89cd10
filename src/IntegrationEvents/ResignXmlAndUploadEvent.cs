using EventBus.Events;

namespace valdaRia.Delivery.Domain.IntegrationEvents;

/// <summary>
/// Asks the signing service to sign a document's XML again and upload it; this service only
/// publishes it.
/// </summary>
public class ResignXmlAndUploadEvent : IntegrationEvent
{
    public ResignXmlAndUploadEvent(string eTaxNo, string documentNo, string xmlPath, string companyCode)
    {
        ETaxNo = eTaxNo;
        DocumentNo = documentNo;
        XmlPath = xmlPath;
        CompanyCode = companyCode;
    }

    public string ETaxNo { get; set; }
    public string DocumentNo { get; set; }
    public string XmlPath { get; set; }
    public string CompanyCode { get; set; }
}
