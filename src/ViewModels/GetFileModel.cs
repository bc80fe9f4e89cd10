/*
 * Request for one file by its numeric FileId, together with an API key.
 */
namespace valdaRia.Delivery.Domain.ViewModels;
public class GetFileModel
{
    public string? ApiKey { get; set; }
    public int FileId { get; set; }
}
