/*
 * Bus contract: send a command and get back true or false, or raise an event.
 */
using valdaRia.Domain.Core.Commands;
using valdaRia.Domain.Core.Events;

namespace valdaRia.Domain.Core.Bus
{
    public interface IMediatorHandler
    {
        Task<bool> SendCommand<T>(T command) where T : Command;

        Task RaiseEvent<T>(T @event) where T : Event;
    }
}
