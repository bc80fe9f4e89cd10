/*
 * Result of fetching a single DocOne file: a success flag, an optional message and the DocOneFile
 * record.
 */
using valdaRia.Delivery.Domain.Models.TOne;

namespace valdaRia.Delivery.Domain.ViewModels;
public class DocOneFileInfoResponse
{
    public bool IsSuccess { get; set; }
    public string? Message { get; set; }
    public DocOneFile? DocOneFile { get; set; }
}
