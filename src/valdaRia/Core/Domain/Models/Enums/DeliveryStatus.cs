/*
 * Delivery outcomes; JobTaskDetailService stores their names as text, such as "FAIL".
 */
namespace valdaRia.Core.Domain.Models.Enums
{
    public enum DeliveryStatus
    {
        SUCCESS,
        FAIL,
        RESEND
    }
}
