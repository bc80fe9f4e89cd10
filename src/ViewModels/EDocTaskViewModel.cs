/*
 * Carries only the job order number of an EDoc task.
 */
namespace valdaRia.Delivery.Domain.ViewModels
{
    public class EDocTaskViewModel
    {
        public string JobOrderNo { get; set; }
    }
}
