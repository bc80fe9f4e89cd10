/*
 * How a document reaches a buyer: email as 1, SMS as 2.
 */
namespace valdaRia.Core.Domain.Models.Enums
{
    public enum DeliveryMethod
    {
        Email = 1,
        Sms = 2
    }
}
