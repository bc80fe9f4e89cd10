/*
 * Event message type names for each delivery channel and for resend, all sharing the "Delivery."
 * prefix. Comparisons against these are plain string matches, so a value is recognised only if it
 * is spelled exactly the same.
 */
namespace valdaRia.Delivery.Domain
{
    public static class Constants
    {
        public const string EventMessageTypeDocOne = "Delivery.DocOne";
        public const string EventMessageTypeEmail = "Delivery.Email";
        public const string EventMessageTypeSms = "Delivery.Sms";
        public const string EventMessageTypeRD = "Delivery.RD";
        public const string EventMessageTypePrint = "Delivery.Print";
        public const string EventMessageTypeExternalSftp = "Delivery.ExternalSftp";
        public const string EventMessageTypeResend = "Delivery.Resend";
    }
}
