/*
 * Result row for a DocOne id request: task id, start and end numbers stored as longs, quantity,
 * number type id, prefix and suffix.
 */
namespace valdaRia.Delivery.Domain.Models.TOne;

public class DocOneRequestDocOneIdResult
{
    public int TaskId { get; set; }
    public long NumberStart { get; set; }
    public long NumberEnd { get; set; }
    public int Quantity { get; set; }
    public int NumberTypeId { get; set; }
    public string Prefix { get; set; }
    public string Suffix { get; set; }
}
