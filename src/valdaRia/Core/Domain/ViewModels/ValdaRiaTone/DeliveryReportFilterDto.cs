/*
 * Delivery report filter type that declares no members.
 */
namespace valdaRia.Core.Domain.ViewModels.ValdaRiaTone
{
    public class DeliveryReportFilterDto
    {
    }
}
