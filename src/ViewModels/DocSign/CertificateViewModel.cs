using valdaRia.Domain.Core.ViewModels;

namespace valdaRia.Delivery.Domain.ViewModels.DocSign;

/// <summary>
/// Both dates and statusId are nullable, so a certificate may lack validity bounds or a status.
/// Check DateExpired for null before comparing it.
/// </summary>
public class CertificateViewModel : Indexable
{
    /// <summary>
    /// CompanyCode
    /// </summary>
    public string? CompanyCode { get; set; }

    /// <summary>
    /// CompanyName
    /// </summary>
    public string? CompanyName { get; set; }

    /// <summary>
    /// ApplicationId
    /// </summary>
    public int ApplicationId { get; set; }
    /// <summary>
    /// เลขประจำตัวผู้เสียภาษี
    /// </summary>
    public string? TaxId { get; set; }
    /// <summary>
    /// วันที่เริ่มต้น
    /// </summary>
    public DateTime? DateValidFrom { get; set; }
    /// <summary>
    /// วันที่หมดอายุ
    /// </summary>
    public DateTime? DateExpired { get; set; }

    /// <summary>
    /// สถานะ
    /// </summary>
    public int? statusId { get; set; }

    /// <summary>
    /// StatusDescription
    /// </summary>
    public string? StatusDescription { get; set; }
}
