/*
 * Validator for DocOne download commands that requires non-empty Method, DocIds, CompanyCode and
 * Username. NotEmpty rejects strings that are null, empty or whitespace, and lists that are null
 * or have no items.
 */
using valdaRia.Delivery.Domain.Commands.DocOne;
using FluentValidation;

namespace valdaRia.Delivery.Domain.Validations.DocOne;

public class DocOneAccessLogDownloadValidation : AbstractValidator<DocOneAccessLogDownloadCommand>
{
    public DocOneAccessLogDownloadValidation()
    {
        RuleFor(x => x.Method).NotEmpty();
        RuleFor(x => x.DocIds).NotEmpty();
        RuleFor(x => x.CompanyCode).NotEmpty();
        RuleFor(x => x.Username).NotEmpty();
    }
}
