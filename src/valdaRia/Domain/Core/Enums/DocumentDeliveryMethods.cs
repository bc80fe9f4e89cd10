/*
 * Delivery method ids that SetDeliveryMethod stores as an int in JobTaskDetail.DeliveryMethod.
 */
namespace valdaRia.Domain.Core.Enums
{
    public enum DocumentDeliveryMethods
    {
        Email = 1,
        Sms = 2
    }
}
