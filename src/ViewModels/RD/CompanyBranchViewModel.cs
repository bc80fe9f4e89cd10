/*
 * Wraps a list of TaxInfoViewModel entries under taxInfo.
 */
namespace valdaRia.Delivery.Domain.ViewModels.RD;

public class CompanyBranchViewModel
{
    public List<TaxInfoViewModel> taxInfo { get; set; }
}
