/*
 * Delivery channel flags; the resend values are combinations of single flags.
 */
using System;

namespace valdaRia.Delivery.Domain.Models.Constants;

[Flags]
public enum DeliveryType
{
    None = 0,
    Email = 1,
    Sms = 2,
    Redelivery = 4,
    /// <summary>
    /// 5 is Email (1) | Redelivery (4), and SmsResend is 6, Sms (2) | Redelivery (4). So
    /// HasFlag(Email) is true for EmailResend.
    /// </summary>
    EmailResend = 5,
    SmsResend = 6
}
