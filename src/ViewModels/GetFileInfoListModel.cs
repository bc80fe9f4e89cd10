/*
 * Query for listing files: an API key, a search string, a product code, and cycle and issue dates
 * passed as strings.
 */
namespace valdaRia.Delivery.Domain.ViewModels;
public class GetFileInfoListModel
{
    public string? ApiKey { get; set; }
    public string? SearchString { get; set; }
    public string? ProductCode { get; set; }
    public string? DateCycle { get; set; }
    public string? DateIssue { get; set; }
}
