/*
 * Declares three async calls: reading visitor data for a client id, creating tasks, and fetching a
 * customer by customer code. The last two require a cancellation token.
 */
using valdaRia.Delivery.Domain.ViewModels.Venio;
using valdaRia.Domain.Core.Dtos;
using System.Threading;
using System.Threading.Tasks;

namespace valdaRia.Delivery.Domain.Interfaces.Venio
{
    public interface IVenioService
    {
        Task<VisitorDataCrispSolrabexDto> GetVisitorDataAsync(int clientId);

        Task<VenioCreateTasksResponseDto> CreateTaskAsync(VenioCreationTaskDto creationDto, CancellationToken cancellationToken);

        Task<VenioCustomerResponseDto> GetCustomerByCustomerCode(string customerCode, CancellationToken cancellationToken);
    }
}
