/*
 * Declares a free-text search for company branches, with the result wrapped in a service response.
 */
using valdaRia.Delivery.Domain.ViewModels.RD;
using System.Threading.Tasks;

namespace valdaRia.Delivery.Domain.Interfaces.RD;

public interface IRdService
{
    Task<ServiceResponseViewModel<CompanyBranchViewModel>> SearchCompanyBranch(string text);
}
