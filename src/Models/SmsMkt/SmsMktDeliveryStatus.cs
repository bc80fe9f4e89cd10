/*
 * SMS delivery states, with PROCESSING as the zero default.
 */
namespace valdaRia.Delivery.Domain.Models.SmsMkt;

public enum SmsMktDeliveryStatus
{
    PROCESSING = 0,
    SUCCESS = 1,
    FAILED = 2,
    EXPIRED = 3,
    BLOCKED = 4
}
