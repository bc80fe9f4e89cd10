/*
 * Requires a company code, DateStart and DateEnd on a custom transfer command; each rule fails on
 * a null, blank or default value.
 */
using valdaRia.Delivery.Domain.Commands.EbXmls;
using FluentValidation;

namespace valdaRia.Delivery.Domain.Validations.EDocs
{
    public class ProcessTaskTransferRdCustomValidation : AbstractValidator<ProcessTaskTransferRdCustomCommand>
    {
        public ProcessTaskTransferRdCustomValidation()
        {
            RuleFor(x => x.CompanyCode).NotEmpty();
            RuleFor(x => x.DateStart).NotEmpty();
            RuleFor(x => x.DateEnd).NotEmpty();
        }
    }
}
