// Stand-in for the Exceptionless client library: the exception extension.
namespace Exceptionless;

/// <summary>Extensions that turn exceptions into events.</summary>
public static class ExceptionlessExtensions
{
    /// <summary>Creates an error event for <paramref name="exception"/> on the default client.</summary>
    public static EventBuilder ToExceptionless(this Exception exception) =>
        ExceptionlessClient.Default.CreateException(exception);
}
