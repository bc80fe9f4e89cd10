// Stand-in for the Exceptionless client library: log levels of log events.
namespace Exceptionless.Logging;

/// <summary>Severity of a log event.</summary>
public enum LogLevel
{
    Trace,
    Debug,
    Info,
    Warn,
    Error,
    Fatal,
    Off
}
