/*
 * Tests of the shared kernel. A command handler's Commit is refused while a domain notification is
 * pending. The mediator saves stored events and answers false with a notification for an invalid
 * command. A refused integration event does not stop the bus from handling later messages, and an
 * integration event handler's private scope is disposed along with the scope that resolved it.
 */
using System.Reflection;
using MediatR;
using Microsoft.Extensions.DependencyInjection;
using valdaRia.Core.Domain.EventHandlers;
using valdaRia.Core.Domain.Events;
using valdaRia.Delivery.Domain.Commands.Emails;
using valdaRia.Delivery.Domain.IntegrationEventHandlers;
using valdaRia.Delivery.Domain.IntegrationEvents;
using valdaRia.Domain.Core.Bus;
using valdaRia.Domain.Core.Commands;
using valdaRia.Domain.Core.Events;
using valdaRia.Domain.Core.Interfaces;
using valdaRia.Domain.Core.Notifications;
using Xunit;

namespace valdaRia.Delivery.Tests;

public class KernelTests
{
    /// <summary>
    /// Exposes CommandHandler's protected NotifyError and ClearNotification, so a test can raise
    /// and clear a notification around Commit.
    /// </summary>
    private sealed class ProbeHandler(IUnitOfWork uow, IMediatorHandler bus, IDomainNotificationHandler notifications)
        : CommandHandler(uow, bus, notifications)
    {
        public void Notify() => NotifyError("key", "refused");
        public void Clear() => ClearNotification();
    }

    [Fact]
    public async Task Commit_is_refused_while_a_notification_stands()
    {
        await using var host = new ServiceHost();
        host.Seed();
        using var scope = host.Provider.CreateScope();
        // ActivatorUtilities fills the constructor from this scope, so the handler uses the
        // scope's unit of work, bus and notification handler.
        var handler = ActivatorUtilities.CreateInstance<ProbeHandler>(scope.ServiceProvider);

        // Commit succeeds with nothing pending, fails once a notification stands, and succeeds
        // again after the notification is cleared.
        Assert.True(await handler.Commit());
        handler.Notify();
        Assert.False(await handler.Commit());
        handler.Clear();
        Assert.True(await handler.Commit());
    }

    [Fact]
    public async Task A_stored_event_is_saved_and_an_invalid_command_notifies()
    {
        await using var host = new ServiceHost();
        host.Seed();
        using var scope = host.Provider.CreateScope();
        var bus = scope.ServiceProvider.GetRequiredService<IMediatorHandler>();

        // The last argument is stored as Data, as the query below checks. The empty EtaxNo makes
        // the command invalid, so it answers false and leaves a notification.
        await bus.RaiseEvent(new StoredEvent("Delivery.Email", EventTypes.Info, "No task detail to send", "E1"));
        Assert.False(await bus.SendCommand(new ProcessTaskEmailDeliveryCommand("")));

        Assert.Equal("E1", host.Query(db => db.StoredEvents.Single().Data));
        Assert.NotEmpty(scope.ServiceProvider.GetRequiredService<IDomainNotificationHandler>().GetNotifications());
    }

    [Fact]
    public async Task Test_delay_message_is_logged_and_a_refused_event_does_not_stop_the_bus()
    {
        await using var host = await new ServiceHost().StartAsync();

        // The empty-EtaxNo event is refused; the delay message published after it must still be
        // logged, which shows the bus keeps consuming.
        await host.PublishAsync(new ProcessTaskEmailDeliveryIntegrationEvent(""));
        await host.PublishAsync(new TestDelayMsgEvent { Message = "hello-bus" });

        Assert.True(await ServiceHost.WaitUntil(() => host.Logs.ToArray().Any(l => l.Contains("Received TestDelayMsgEvent with Message: hello-bus"))));
    }

    [Fact]
    public async Task A_handler_s_own_scope_is_disposed_with_the_message_scope_that_resolved_it()
    {
        await using var host = new ServiceHost();
        var messageScope = host.Provider.CreateScope();
        var handler = messageScope.ServiceProvider.GetRequiredService<ProcessTaskDeliveryIntegrationEventHandler>();
        // ServiceScope is non-public on IntegrationEventHandler, so it is read through reflection.
        var handlerScope = (IServiceScope)typeof(IntegrationEventHandler)
            .GetProperty("ServiceScope", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(handler);

        // Only the message scope is disposed; the handler's own scope must go with it, so its
        // provider throws ObjectDisposedException.
        messageScope.Dispose();

        Assert.Throws<ObjectDisposedException>(() => handlerScope.ServiceProvider.GetService<IMediatorHandler>());
    }
}
