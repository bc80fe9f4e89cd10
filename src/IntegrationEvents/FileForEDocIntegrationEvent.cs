/*
 * Abstract base for eDoc file events, holding the identifiers that each subclass shares: job
 * order, account, document, eTax and eDoc document numbers, and a file name. The protected
 * constructors let subclasses build it empty or fully filled. The full constructor assigns each
 * argument unchanged, nulls included.
 */
using EventBus.Events;

namespace valdaRia.Delivery.Domain.IntegrationEvents;

public abstract class FileForEDocIntegrationEvent : IntegrationEvent
{
    protected FileForEDocIntegrationEvent()
    { }

    protected FileForEDocIntegrationEvent(string jobOrderNo, string accountNo, string documentNo, string eTaxNo, string eDocDocumentNo, string fileName)
    {
        JobOrderNo = jobOrderNo;
        AccountNo = accountNo;
        DocumentNo = documentNo;
        ETaxNo = eTaxNo;
        EDocDocumentNo = eDocDocumentNo;
        FileName = fileName;
    }

    public string JobOrderNo { get; set; }
    public string AccountNo { get; set; }
    public string DocumentNo { get; set; }
    public string ETaxNo { get; set; }
    public string EDocDocumentNo { get; set; }
    public string FileName { get; set; }
}
