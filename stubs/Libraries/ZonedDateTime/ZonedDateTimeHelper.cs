// Stand-in for the in-house ZonedDateTime library: the current time in Thailand.
namespace ZonedDateTime;

/// <summary>Current time in the Asia/Bangkok zone.</summary>
public static class ZonedDateTimeHelper
{
    private static readonly TimeZoneInfo Bangkok = TimeZoneInfo.FindSystemTimeZoneById("Asia/Bangkok");

    /// <summary>Now in Asia/Bangkok, with Kind Unspecified.</summary>
    public static DateTime Now =>
        DateTime.SpecifyKind(TimeZoneInfo.ConvertTimeFromUtc(DateTime.UtcNow, Bangkok), DateTimeKind.Unspecified);
}
