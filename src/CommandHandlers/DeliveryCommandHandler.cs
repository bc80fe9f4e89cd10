using valdaRia.Delivery.Domain.Commands.Prints;
using valdaRia.Delivery.Domain.Commands.Emails;
using valdaRia.Delivery.Domain.Events;
using valdaRia.Delivery.Domain.Mappings;
using valdaRia.Delivery.Domain.ViewModels;
using valdaRia.Domain.Core.Bus;
using valdaRia.Domain.Core.Commands;
using valdaRia.Domain.Core.Notifications;
using valdaRia.Domain.Core.Services;
using MediatR;
using valdaRia.Delivery.Domain.Commands.EDocs;
using valdaRia.Delivery.Domain.Utils;
using valdaRia.Domain.Core.Enums;
using valdaRia.Domain.Core.Models;
using valdaRia.Domain.Core.ViewModels;
using static valdaRia.Domain.Core.Enums.CoreEnum;
using valdaRia.Domain.Core.Interfaces;
using valdaRia.Core.Domain.Models.Enums;
using valdaRia.Delivery.Domain.Interfaces;
using valdaRia.Core.Domain.Models;
using valdaRia.Domain.Core.Events;
using valdaRia.Delivery.Domain.IntegrationEvents;
using Newtonsoft.Json; 
using valdaRia.Domain.Core.Extensions;
using valdaRia.Delivery.Domain.Hsm.Interfaces;
using valdaRia.Delivery.Domain.Models.Constants;
using valdaRia.Delivery.Domain.Models.Options;
using valdaRia.Delivery.Domain.Models.TOne;
using valdaRia.Delivery.Domain.Models.TOne.Constants;
using valdaRia.Delivery.Domain.ExternalModels;
using valdaRia.Delivery.Domain.ExternalModels.Options;
using Newtonsoft.Json.Linq;
using valdaRia.Delivery.Domain.Helpers;
using valdaRia.Domain.Core.Extensions;
using valdaRia.Domain.Core.Helpers;
using valdaRia.Delivery.Domain.Events.Emails;
using valdaRia.Delivery.Domain.Events.Prints;
using valdaRia.Domain.Core.Unit;
using valdaRia.Delivery.Domain.Events.EDocs;
using valdaRia.Delivery.Domain.Commands.Delivery;

namespace valdaRia.Delivery.Domain.CommandHandlers
{
    /// <summary>
    /// Shared base for the delivery handlers; it only passes the unit of work, bus and notification
    /// handler on to CommandHandler.
    /// </summary>
    public class DeliveryCommandHandler : CommandHandler
    {
        public DeliveryCommandHandler(
            IUnitOfWork uow,
            IMediatorHandler bus,
            IDomainNotificationHandler notifications)
            : base(uow, bus, notifications)
        {
        }

    }

}
