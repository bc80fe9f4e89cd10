/*
 * FluentValidation rules for the SMS delivery command. Unlike the scheduled variant, only ETaxNo
 * has to be non-empty.
 */
using valdaRia.Delivery.Domain.Commands.Sms;
using valdaRia.Delivery.Domain.ViewModels;
using FluentValidation;

namespace valdaRia.Delivery.Domain.Validations.Sms
{
    public class SendTaskSmsValidation : AbstractValidator<ProcessTaskSmsDeliveryCommand>
    {
        public SendTaskSmsValidation()
        {
            RuleFor(x => x.ETaxNo)
                .NotEmpty();
        }
    }
}
