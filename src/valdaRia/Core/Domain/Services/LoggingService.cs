/*
 * Writes an information-level log entry with the message and the data serialized to JSON by
 * Newtonsoft.Json, both as structured properties.
 */
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using valdaRia.Core.Domain.Interfaces;

namespace valdaRia.Core.Domain.Services
{
    public class LoggingService(ILogger<LoggingService> logger) : ILoggingService
    {
        public void Log(string message, object data)
        {
            logger.LogInformation("{Message} {Data}", message, JsonConvert.SerializeObject(data));
        }
    }
}
