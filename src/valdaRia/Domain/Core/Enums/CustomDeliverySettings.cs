/*
 * Flags for email delivery options; the value 3 sets both options.
 */
namespace valdaRia.Domain.Core.Enums
{
    [Flags]
    public enum CustomDeliverySettings
    {
        None = 0,
        EmailGroupByInvoiceNo = 1,
        EmailShowBuyerTaxNo = 2
    }
}
