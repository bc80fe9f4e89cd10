/*
 * Tests whether a string begins like a ten-digit phone number that starts with 0.
 */
using System.Text.RegularExpressions;

namespace valdaRia.Delivery.Domain.Validations.Sms;

public static class SmsFormatValidation
{
    public static bool Validate(string data)
    {
        // Only the start is anchored, so trailing characters still pass, and a hyphen may follow
        // each of the nine digits. For example, 081-234-5678 matches.
        return Regex.IsMatch(data.ToUpper(), @"^0([0-9]-?){9}");
    }
}
