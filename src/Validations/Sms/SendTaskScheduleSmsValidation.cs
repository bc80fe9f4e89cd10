/*
 * FluentValidation rules for the scheduled SMS delivery command. The command passes only when both
 * ETaxNo and DocumentNo are non-empty.
 */
using valdaRia.Delivery.Domain.Commands.Sms;
using valdaRia.Delivery.Domain.ViewModels;
using FluentValidation;

namespace valdaRia.Delivery.Domain.Validations.Sms
{
    public class SendTaskScheduleSmsValidation : AbstractValidator<ProcessTaskScheduleSmsDeliveryCommand>
    {
        public SendTaskScheduleSmsValidation()
        {
            RuleFor(x => x.ETaxNo)
                .NotEmpty();

            RuleFor(x => x.DocumentNo)
                .NotEmpty();
        }
    }
}
