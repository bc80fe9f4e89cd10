// Stand-in for the Exceptionless client library: the client that creates events and writes them to a log.
using Exceptionless.Logging;

namespace Exceptionless;

/// <summary>Creates events; submitted events are written, one line each, to <see cref="Log"/>.</summary>
public class ExceptionlessClient
{
    private readonly object _writeLock = new();

    /// <summary>The shared client.</summary>
    public static ExceptionlessClient Default { get; } = new();

    /// <summary>Where submitted events are written.</summary>
    public TextWriter Log { get; set; } = Console.Error;

    /// <summary>Creates a log event with a source.</summary>
    public EventBuilder CreateLog(string source, string message) => new(this, "log", source, message, null);

    /// <summary>Creates a log event with a level.</summary>
    public EventBuilder CreateLog(string message, LogLevel level) => new(this, "log", null, message, level);

    /// <summary>Creates a log event with a source and a level.</summary>
    public EventBuilder CreateLog(string source, string message, LogLevel level) => new(this, "log", source, message, level);

    /// <summary>Creates a feature-usage event.</summary>
    public EventBuilder CreateFeatureUsage(string feature) => new(this, "usage", feature, null, null);

    /// <summary>Creates an error event from an exception.</summary>
    public EventBuilder CreateException(Exception ex) =>
        new EventBuilder(this, "error", ex?.GetType().FullName, ex?.Message, LogLevel.Error).AddObject(ex?.ToString(), "exception");

    internal void Write(string line)
    {
        lock (_writeLock)
        {
            var log = Log;
            if (log == null) return;
            log.WriteLine(line);
            log.Flush();
        }
    }
}
