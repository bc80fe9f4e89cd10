namespace valdaRia.Domain.Core.Enums
{
    /// <summary>
    /// The document events a company's webhook can subscribe to.
    /// </summary>
    public enum WebhookEventType
    {
        DocumentCreated = 1,
        EmailSent = 2,
        SmsSent = 3,
        TransferredToRd = 4
    }
}
