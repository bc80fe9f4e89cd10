/*
 * Outcome of validating an SMS delivery task: a validity flag plus the job order number, company,
 * product, SMS template content and sender name.
 */
using valdaRia.Domain.Core.Models;

namespace valdaRia.Delivery.Domain.ViewModels;

public class ProcessTaskSmsValidationResult
{
    public bool IsValidRequest { get; set; }

    public string? JobOrderNo { get; set; }

    public Company? Company { get; set; }

    public Product? Product { get; set; }

    public string? SmsTemplateContent { get; set; }

    public string? SenderName { get; set; }
}
