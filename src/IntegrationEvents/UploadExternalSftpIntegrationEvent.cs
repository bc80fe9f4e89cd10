/*
 * A bus message describing an upload to an external SFTP target. Every value is set in the
 * constructor, and the protected setters keep it fixed except in subclasses. IsOverride has no
 * default, so callers must choose it.
 */
using EventBus.Events;

namespace valdaRia.Delivery.Domain.IntegrationEvents;

public class UploadExternalSftpIntegrationEvent : IntegrationEvent
{
    public string ETaxNo { get; protected set; }
    public string DocumentNo { get; protected set; }
    public string Source { get; protected set; }
    public string Target { get; protected set; }
    public bool IsOverride { get; protected set; }
    public UploadExternalSftpIntegrationEvent(string eTaxNo, string documentNo, string source, string target, bool isOverride)
    {
        ETaxNo = eTaxNo;
        DocumentNo = documentNo;
        Source = source;
        Target = target;
        IsOverride = isOverride;
    }
}
