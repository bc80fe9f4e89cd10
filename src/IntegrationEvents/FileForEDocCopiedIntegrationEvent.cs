/*
 * Integration event reporting files copied for an eDoc. The base FileName is passed as null, and
 * the names travel in FileNames instead, which is an empty array when none are given.
 */
namespace valdaRia.Delivery.Domain.IntegrationEvents;

public class FileForEDocCopiedIntegrationEvent : FileForEDocIntegrationEvent
{
    public FileForEDocCopiedIntegrationEvent(string jobOrderNo, string accountNo, string documentNo, string eTaxNo,
        string eDocDocumentNo, params string[] fileNames) : base(jobOrderNo, accountNo, documentNo, eTaxNo,
        eDocDocumentNo, null)
    {
        FileNames = fileNames;
    }
    public string[] FileNames { get; set; }
}
