using System.ComponentModel.DataAnnotations;

namespace valdaRia.Delivery.Domain.ViewModels;
public partial class sp_upgraddiagramsResult
{
}
