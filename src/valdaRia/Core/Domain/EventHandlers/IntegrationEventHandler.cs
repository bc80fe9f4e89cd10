using EventBus.Abstractions;
using Microsoft.Extensions.DependencyInjection;

namespace valdaRia.Core.Domain.EventHandlers
{
    /// <summary>
    /// Base of the integration event handlers that run commands: each handler gets its own service
    /// scope, from which it takes the mediator, disposed with the handler.
    /// </summary>
    public abstract class IntegrationEventHandler : IDisposable
    {
        protected IntegrationEventHandler(IEventBus eventBus, IServiceScopeFactory serviceScopeFactory)
        {
            EventBus = eventBus;
            ServiceScope = serviceScopeFactory.CreateScope();
        }

        protected IEventBus EventBus { get; }

        protected IServiceScope ServiceScope { get; }

        public void Dispose() => ServiceScope.Dispose();
    }
}
