/*
 * Data model for a certificate record: a label and a binary certificate id for a customer and
 * partition number. It also holds an optional validity window, a timestamp service URL, a default
 * signature appearance and a customer group.
 */
namespace valdaRia.Delivery.Domain.Models.DocSign;

public class Certificate
{
    public int Id { get; set; }
    public string? CustomerCode { get; set; }
    public int PartitionNo { get; set; }
    public string CertificateLabel { get; set; }
    public byte[] CertificateId { get; set; }
    public int? DefaultSignatureAppearanceId { get; set; }
    public string? TimestampServiceUrl { get; set; }
    public DateTime? DateExpired { get; set; }
    public DateTime? DateValidFrom { get; set; }
    public string? CustomerGroup { get; set; }
}
