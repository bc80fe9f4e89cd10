/*
 * Checks a quantity update on an EDoc task: a job order number is required and IncrementalQty must
 * be positive.
 */
using valdaRia.Delivery.Domain.Commands.EDocs;
using FluentValidation;

namespace valdaRia.Delivery.Domain.Validations.EDocs
{
    public class UpdateEDocTaskQtyValidation : AbstractValidator<UpdateEDocTaskQtyCommand>
    {
        public UpdateEDocTaskQtyValidation()
        {
            RuleFor(x => x.JobOrderNo).NotEmpty();            
            // Zero and negative amounts fail, for example 0 or -3.
            RuleFor(x => x.IncrementalQty).GreaterThan(0);
        }
    }
}
