/*
 * Data model mapping a product code to an optional display name.
 */
namespace valdaRia.Delivery.Domain.Models.TOne;

public class DocOneProductMapping
{
    public string ProductCode { get; set; } = null!;
    public string? Name { get; set; }
}
