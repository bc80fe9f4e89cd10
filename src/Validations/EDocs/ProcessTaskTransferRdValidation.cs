/*
 * Accepts a transfer command only when ETaxNo is present; NotEmpty fails on a null, empty or
 * default value.
 */
using valdaRia.Delivery.Domain.Commands.EbXmls;
using FluentValidation;

namespace valdaRia.Delivery.Domain.Validations.EDocs
{
    public class ProcessTaskTransferRdValidation : AbstractValidator<ProcessTaskTransferRdCommand>
    {
        public ProcessTaskTransferRdValidation()
        {
            RuleFor(x => x.ETaxNo).NotEmpty();
        }
    }
}
