/*
 * Checks an email string against a pattern without regard to case.
 */
using System.Text.RegularExpressions;

namespace valdaRia.Delivery.Domain.Validations.Emails
{
    public static class EmailFormatValidation
    {
        public static bool Validate(string data)
        {
            return Regex.IsMatch(data.ToUpper(), @"^[0-9A-Z]([0-9A-Z._%+-])*@[0-9A-Z]([0-9A-Z_-])*([.]([A-Z])+)+$");
        }
    }
}
