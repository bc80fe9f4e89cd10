/*
 * Flat record for one DocOne file: its two ids, issue and cycle dates, account name, file name and
 * product code.
 */
namespace valdaRia.Delivery.Domain.ViewModels;
public class DocOneFileModel
{
    public long Id { get; set; }
    public long FileId { get; set; }
    public DateTime DateIssue { get; set; }
    public string? AccountName { get; set; }
    public string? FileName { get; set; }
    public string? ProductCode { get; set; }
    public DateTime DateCycle { get; set; }
}
