using System.Text.RegularExpressions;

namespace valdaRia.Delivery.Domain.Validations.Emails
{
    public static class EmailFormatValidation
    {
        public static bool Validate(string data)
        {
            // The pattern has no end anchor, so any text after a valid-looking address is ignored.
            return Regex.IsMatch(data.ToUpper(), @"^[0-9A-Z]([0-9A-Z._%+-])*@[0-9A-Z]([0-9A-Z_-])*([.]([A-Z])+)+");
        }
    }
}
