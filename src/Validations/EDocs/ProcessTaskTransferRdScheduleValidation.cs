/*
 * Requires a company code, DateBegin and DateEnd on a scheduled transfer command; each rule fails
 * on a null, blank or default value.
 */
using valdaRia.Delivery.Domain.Commands.EbXmls;
using FluentValidation;

namespace valdaRia.Delivery.Domain.Validations.EDocs
{
    public class ProcessTaskTransferRdScheduleValidation : AbstractValidator<ProcessTaskTransferRdScheduleCommand>
    {
        public ProcessTaskTransferRdScheduleValidation()
        {
            RuleFor(x => x.CompanyCode).NotEmpty();
            RuleFor(x => x.DateBegin).NotEmpty();
            RuleFor(x => x.DateEnd).NotEmpty();
        }
    }
}
