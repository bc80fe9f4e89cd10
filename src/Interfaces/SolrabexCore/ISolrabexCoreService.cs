using valdaRia.Core.Domain.ViewModels;
using valdaRia.Core.Domain.ViewModels.OpenApi;
using valdaRia.Delivery.Domain.ViewModels.SolrabexCore;
using valdaRia.Domain.Core.Interfaces;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace valdaRia.Delivery.Domain.Interfaces.SolrabexCore;
public interface ISolrabexCoreService
{
    /// <summary>
    /// Gets the user information.
    /// </summary>
    /// <param name="userIds">The user ids.</param>
    /// <returns></returns>
    Task<ServiceResponseViewModel<List<UserViewModel>>> GetUserInformationList(List<string> userIds);

    /// <summary>
    /// Gets all role.
    /// </summary>
    /// <returns></returns>
    Task<ServiceResponseViewModel<List<RoleViewModel>>> GetAllRole();

    /// <summary>
    /// Sends the platform setting open API etax go asynchronous.
    /// </summary>
    /// <param name="platformSettingModel">The platform setting model.</param>
    /// <returns></returns>
    Task<ServiceDataResponseViewModel> SendPlatFormSettingOpenApiValdaRiaAsync(PlatFormSettingModel platformSettingModel);

    /// <summary>
    /// Gets the integration settings by platform setting.
    /// </summary>
    /// <param name="platformGroupId">The platform group id.</param>
    /// <param name="key">The key.</param>
    /// <param name="value">The value.</param>
    /// <param name="moduleId">The module id.</param>
    /// <returns></returns>
    Task<List<IntegrationSettingViewModel>> GetIntegrationSettingsByPlatformSetting(
      string platformGroupId, string key, string value, string moduleId);

    /// <summary>
    /// Returns webhook settings across all companies, since no company filter is taken.
    /// </summary>
    Task<List<IntegrationSettingViewModel>> GetWebhookSettingsAsync();
    
    /// <summary>
    /// Edits the integration detail setting.
    /// </summary>
    /// <param name="userId">The user id.</param>
    /// <param name="detailSetting">The detail setting.</param>
    /// <returns></returns>
    Task EditIntegrationDetailSetting(string userId, IntegrationDetailSettingDto detailSetting);
}
