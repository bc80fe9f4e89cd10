/*
 * Outcome of inserting a DocOne file: a success flag plus an optional message.
 */
namespace valdaRia.Delivery.Domain.ViewModels;
public class DocOne_InsertFile_valdaRiaResult
{
    public bool IsSuccess { get; set; }
    public string? Message { get; set; }
}
