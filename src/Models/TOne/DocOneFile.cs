/*
 * Data model for a stored DocOne file. It holds the customer, product and date cycle, up to three
 * optional ids, the account name, file name and absolute path, a status id and a nullable download
 * count.
 */
namespace valdaRia.Delivery.Domain.Models.TOne;

public class DocOneFile
{
    public int DocId { get; set; }
    public string? CustomerCode { get; set; }
    public string? ProductCode { get; set; }
    public DateTime DateCycle { get; set; }
    public string? Id1 { get; set; }
    public string? Id2 { get; set; }
    public string? Id3 { get; set; }
    public string AccountName { get; set; } = null!;
    public DateTime DateCreated { get; set; }
    public string FileName { get; set; } = null!;
    public int StatusId { get; set; }
    public int? DownloadQty { get; set; }
    public string? AbsolutePath { get; set; }
}
