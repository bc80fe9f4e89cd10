/*
 * Validator for DocOne PDF file commands that requires a non-empty Method and at least one
 * document id. IpAddress is not checked.
 */
using valdaRia.Delivery.Domain.Commands.DocOne;
using FluentValidation;

namespace valdaRia.Delivery.Domain.Validations.DocOne;

public class DocOneAccessLogGetPdfFileValidation : AbstractValidator<DocOneAccessLogGetPdfFileCommand>
{
    public DocOneAccessLogGetPdfFileValidation()
    {
        RuleFor(x => x.Method).NotEmpty();
        RuleFor(x => x.DocIds).NotEmpty();
    }
}
