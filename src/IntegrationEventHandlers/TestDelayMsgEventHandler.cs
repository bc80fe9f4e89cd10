/*
 * Test handler that writes the received event's message and the current UTC time to the log and
 * does nothing else.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using valdaRia.Core.Domain.Events;
using EventBus.Abstractions;

namespace valdaRia.Delivery.Domain.IntegrationEventHandlers;
public class TestDelayMsgEventHandler : IIntegrationEventHandler<TestDelayMsgEvent>
{
    private readonly ILogger<TestDelayMsgEventHandler> _logger;

    public TestDelayMsgEventHandler(ILogger<TestDelayMsgEventHandler> logger)
    {
        _logger = logger;
    }

    public async Task Handle(TestDelayMsgEvent @event)
    {
        _logger.LogInformation($"Received TestDelayMsgEvent with Message: {@event.Message} at {DateTime.UtcNow}");
        // Awaits an already completed task, so the method finishes synchronously.
        await Task.CompletedTask;
    }
}
