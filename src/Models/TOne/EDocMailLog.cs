/*
 * Data model for a mail server log event. It holds the message id, time, event id, recipient,
 * sender, client and server addresses, the server host name, an optional recipient status, an
 * IsProcessed flag and an optional DSN translation id.
 */
namespace valdaRia.Delivery.Domain.Models.TOne;

public class EDocMailLog
{
    public long MessageId { get; set; }
    public DateTime Timestamp { get; set; }
    public string EventId { get; set; } = null!;
    public string Recipient { get; set; } = null!;
    public string Sender { get; set; } = null!;
    public string ClientIp { get; set; } = null!;
    public string ServerIp { get; set; } = null!;
    public string ServerHostname { get; set; } = null!;
    public string? RecipientStatus { get; set; }
    public DateTime DateCreated { get; set; }
    public bool IsProcessed { get; set; }
    public int? DsnTranslationId { get; set; }
}
