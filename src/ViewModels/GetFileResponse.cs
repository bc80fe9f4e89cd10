/*
 * Result of a file fetch: a success flag, a message and the file contents as raw bytes.
 */
namespace valdaRia.Delivery.Domain.ViewModels;
public class GetFileResponse
{
    public bool IsSuccess { get; set; }
    public string? Message { get; set; }
    public byte[]? Stream { get; set; }
}
