/*
 * Result of a file list query: a success flag, a message and the returned DocOneFileModel entries.
 */
using System.Collections.Generic;

namespace valdaRia.Delivery.Domain.ViewModels;
public class GetFileInfoListResponse
{
    public bool IsSuccess { get; set; }
    public string? Message { get; set; }
    public List<DocOneFileModel>? FileList { get; set; }
}
