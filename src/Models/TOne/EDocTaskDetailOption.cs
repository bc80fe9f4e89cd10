/*
 * Data model for one extra named field of an EDocTaskDetail, numbered by OptionNo. It stores the
 * value as text together with its data type and display format, and links back to its detail row.
 */
namespace valdaRia.Delivery.Domain.Models.TOne;

public class EDocTaskDetailOption
{
    public string JobOrderNo { get; set; } = null!;
    public string AccountNo { get; set; } = null!;
    public string DocumentNo { get; set; } = null!;
    public int OptionNo { get; set; }
    public string FieldName { get; set; } = null!;
    public string Value { get; set; } = null!;
    public string DataType { get; set; } = null!;
    public string DisplayFormat { get; set; } = null!;

    public virtual EDocTaskDetail EDocTaskDetail { get; set; } = null!;
}
