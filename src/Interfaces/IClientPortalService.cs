/*
 * Declares async reads of client subscriptions: the current subscription wrapped in a service
 * response, one customer's subscription, and the list for all customers. Each read takes an
 * optional cancellation token.
 */
using valdaRia.Core.Domain.Models;
using valdaRia.Core.Domain.ViewModels;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace valdaRia.Delivery.Domain.Interfaces
{
    public interface IClientPortalService
    {
        Task<ServiceResponseViewModel<CurrentSubscriptionModel>> GetCurrentSubscriptionInternalAsync(int clientId, CancellationToken cancellationToken = default);

        Task<CustomerSubscriptionModel> GetCustomerSubscriptionAsync(int clientId, CancellationToken cancellationToken = default);

        Task<List<ClientSubscriptionResponseDto>> GetAllCustomerSubscriptionsAsync(CancellationToken cancellationToken = default);
    }
}
