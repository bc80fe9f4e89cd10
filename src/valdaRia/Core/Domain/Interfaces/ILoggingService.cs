/*
 * Logging contract taking a message and any data object; LoggingService writes the data as JSON.
 */
namespace valdaRia.Core.Domain.Interfaces
{
    public interface ILoggingService
    {
        void Log(string message, object data);
    }
}
