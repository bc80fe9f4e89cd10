/*
 * Request for documents within a start and end date range, optionally filtered by document type
 * strings.
 */
namespace valdaRia.Delivery.Domain.ViewModels;

public class DownloadByDateTimeModel
{
    public DateTime StartDate { get; set; }
    public DateTime EndDate { get; set; }
    public string[]? DocumentTypes { get; set; }
}
