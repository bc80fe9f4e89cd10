/*
 * Requires customer and product codes on a create-EDoc-task command, and a Cycle strictly between
 * DateTime's minimum and maximum.
 */
using System;
using valdaRia.Delivery.Domain.Commands.EDocs;
using FluentValidation;

namespace valdaRia.Delivery.Domain.Validations.EDocs
{
    public class CreateEDocTaskValidation : AbstractValidator<CreateEDocTaskCommand>
    {
        public CreateEDocTaskValidation()
        {
            RuleFor(x => x.CustomerCode).NotEmpty();
            RuleFor(x => x.ProductCode).NotEmpty();
            RuleFor(x => x.Cycle).GreaterThan(DateTime.MinValue).LessThan(DateTime.MaxValue);
            // Cycle must be a bare date: a value at 10:30 fails and midnight passes.
            RuleFor(x => x.Cycle.TimeOfDay).Equal(TimeSpan.Zero);
        }
    }
}
