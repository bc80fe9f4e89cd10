/*
 * Requires ETaxNo and DocumentNo on a print delivery command; each missing field yields its own
 * failure, so both can be reported together.
 */
using valdaRia.Delivery.Domain.Commands.Prints;
using FluentValidation;

namespace valdaRia.Delivery.Domain.Validations.Prints
{
    public class SendTaskPrintValidation : AbstractValidator<ProcessTaskPrintDeliveryCommand>
    {
        public SendTaskPrintValidation()
        {
            RuleFor(x => x.ETaxNo).NotEmpty();
            RuleFor(x => x.DocumentNo).NotEmpty();
        }
    }
}
