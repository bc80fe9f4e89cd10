/*
 * Hands each RegenerateXmlEvent's e-tax and document numbers to the job task service. It logs the
 * attempt first, and any exception is caught and logged by message only, so the handler always
 * completes normally and the bus never sees the failure.
 */
using EventBus.Abstractions;
using valdaRia.Core.Domain.Interfaces;
using valdaRia.Delivery.Domain.IntegrationEvents;
using Microsoft.Extensions.Logging;
using System.Threading.Tasks;

namespace valdaRia.Delivery.Domain.IntegrationEventHandlers
{
    public class RegenerateXmlEventHandler : IIntegrationEventHandler<RegenerateXmlEvent>
    {
        private readonly IJobTaskService _jobTaskService;
        private readonly ILogger<RegenerateXmlEventHandler> _logger;
        public RegenerateXmlEventHandler(IJobTaskService jobTaskService, ILogger<RegenerateXmlEventHandler> logger)
        {
            _jobTaskService = jobTaskService;
            _logger = logger;
        }

        public async Task Handle(RegenerateXmlEvent @event)
        {
            var etaxNo = @event.EtaxNo;
            var documentNo = @event.DocumentNo;
            try
            {
                _logger.LogInformation($"[Consume regenerateXml] EtaxNo: {etaxNo}, DocumentNo: {documentNo}");
                await _jobTaskService.HandleRegenerateXmlAsync(etaxNo, documentNo);
            }
            catch (System.Exception e)
            {
                // Only the message is logged; the stack trace is not recorded.
                _logger.LogError(e.Message);
            }
        }
    }
}
