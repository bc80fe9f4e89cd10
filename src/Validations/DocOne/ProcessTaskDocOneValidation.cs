/*
 * Validator for DocOne task commands. It fails when ETaxNo is null, empty or only whitespace.
 */
using valdaRia.Delivery.Domain.Commands.DocOne;
using FluentValidation;

namespace valdaRia.Delivery.Domain.Validations.DocOne;

public class ProcessTaskDocOneValidation : AbstractValidator<ProcessTaskDocOneCommand>
{
    public ProcessTaskDocOneValidation()
    {
        RuleFor(x => x.ETaxNo).NotEmpty();
    }
}
