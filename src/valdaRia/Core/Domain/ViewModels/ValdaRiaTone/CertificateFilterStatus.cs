/*
 * Certificate filter status enum that declares no members.
 */
namespace valdaRia.Core.Domain.ViewModels.ValdaRiaTone
{
    public enum CertificateFilterStatus
    {
    }
}
