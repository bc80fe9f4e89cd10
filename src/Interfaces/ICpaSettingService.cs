/*
 * Declares two async lookups of a CpaSetting, one by seller tax number and one by profile code.
 */
using valdaRia.Domain.Core.Models;
using System.Threading.Tasks;

namespace valdaRia.Delivery.Domain.Interfaces
{
	public interface ICpaSettingService
	{
		Task<CpaSetting> GetCpaSettingAsync(string sellerTaxNo);

		Task<CpaSetting> GetCpaSettingForProfileCodeAsync(string profileCode);
	}
}
