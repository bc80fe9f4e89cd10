/*
 * Integration event asking for a source file to be copied for an eDoc. It carries the identifiers
 * shared through FileForEDocIntegrationEvent, plus the source path, an update-ready flag and an
 * optional password.
 */
namespace valdaRia.Delivery.Domain.IntegrationEvents;

public class CopyFileForEDocIntegrationEvent : FileForEDocIntegrationEvent
{
    public CopyFileForEDocIntegrationEvent() : base()
    { }

    /// <summary>
    /// Leaving out the last two arguments gives IsUpdateReady true and Password null.
    /// </summary>
    public CopyFileForEDocIntegrationEvent(string jobOrderNo, string accountNo, string documentNo, string eTaxNo,
        string eTaxDocumentNo, string sourceFile, string fileName, bool isUpdateReady = true, string password = null) 
        : base(jobOrderNo, accountNo, documentNo, eTaxNo, eTaxDocumentNo, fileName)
    {
        SourceFile = sourceFile;
        IsUpdateReady = isUpdateReady;
        Password = password;
    }

    public string SourceFile { get; set; }
    public bool IsUpdateReady { get; set; }
    public string Password { get; set; }
}
