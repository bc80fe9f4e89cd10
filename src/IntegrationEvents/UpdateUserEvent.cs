/*
 * A bus message whose whole payload is one UserDto, set when it is built.
 */
using valdaRia.Delivery.Domain.ViewModels;
using EventBus.Events;

namespace valdaRia.Delivery.Domain.IntegrationEvents
{
    public class UpdateUserEvent : IntegrationEvent
    {
        public UpdateUserEvent(UserDto user)
        {
            User = user;
        }

        public UserDto User { get; set; }
    }
}
