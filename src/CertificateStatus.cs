/*
 * Integer status ids for certificates, one for expired and one for active.
 */
namespace valdaRia.Delivery.Domain
{
    public static class CertificateStatus
    {
        public const int Expired = 3;
        public const int Active = 4;
    }
}
