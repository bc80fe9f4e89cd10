namespace valdaRia.Core.Domain.ViewModels.ValdaRiaTone
{
    /// <summary>
    /// Amounts added to an eDoc task's quantities.
    /// </summary>
    public class UpdateTotalQtyTaskDto
    {
        public int TotalQty { get; set; }
        public int TotalEmailQty { get; set; }
    }
}
