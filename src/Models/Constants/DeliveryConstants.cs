/*
 * Shared delivery constants: a job name, task type ids, channel labels, status codes grouped by
 * area, and kinds of number control. Every status code is a plain int, so nothing in the type
 * system stops a code from one group being used where another group's code is expected.
 */
namespace valdaRia.Delivery.Domain.Models.Constants;

public static class DeliveryConstants
{
    public const string JobName = "valdaRia realtime delivery";

    /// <summary>
    /// Task type ids for the email and SMS channels.
    /// </summary>
    public const int TaskTypeEmailId = 7104;
    public const int TaskTypeSmsId = 7105;

    /// <summary>
    /// Labels for the channels; print has two variants, mail and hand.
    /// </summary>
    public const string Email = "Email";
    public const string Sms = "Sms";
    public const string PrintMail = "Mail";
    public const string PrintHand = "Hand";
}

public static class StatusConstants
{
    public const int RdAccepted = 4003;
    /// <summary>
    /// Nested groups keep statuses with the same name apart. For example, StatusConstants.Cancelled
    /// is 9990 while StatusConstants.EDocTask.CancelledEdoc is 139.
    /// </summary>
    public static class DocOne
    {
        public const int Generating = 210;
        public const int Ready = 218;
        public const int Cancelled = 219;
    }

    public static class EDocTask
    {
        public const int ProcessingEmail = 131;
        public const int ReadyToSend = 134;
        public const int Waiting = 135;
        public const int CompletedEdoc = 138;
        public const int CancelledEdoc = 139;
        public const int ProcessingSms = 300;
        public const int CancelledSms = 309;
    }

    /// <summary>
    /// Each channel has its own queuing and error codes, 2002 and 9002 for email, 2003 and 9003 for
    /// SMS.
    /// </summary>
    public const int EmailQueuing = 2002;
    public const int EmailError = 9002;

    public const int SmsQueuing = 2003;
    public const int SmsError = 9003;

    public const int Cancelled = 9990;
    public const int Completed = 9999;
}

/// <summary>
/// Integer kinds of number control, numbered from 1 to 5.
/// </summary>
public static class NoControlType
{
    public const int ReturnMail = 1;
    public const int Numbering = 2;
    public const int EMS = 3;
    public const int Register = 4;
    public const int Certificate = 5;
}
