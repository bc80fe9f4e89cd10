/*
 * Outcome of validating an email delivery task: a validity flag together with the job order
 * number, company, product, task creation date and whether the default template is used.
 */
using valdaRia.Domain.Core.Models;

namespace valdaRia.Delivery.Domain.ViewModels;

public class ProcessTaskEmailValidationResult
{
    public bool IsValidRequest { get; set; }

    public string? JobOrderNo { get; set; }

    public Company? Company { get; set; }

    public Product? Product { get; set; }

    public DateTime JobTaskDateCreated { get; set; }

    public bool UseDefaultTemplate { get; set; }
}
