/*
 * Requires both ETaxNo and DocumentNo on a scheduled email delivery command; a null, empty or
 * default value in either fails validation.
 */
using valdaRia.Delivery.Domain.Commands.Emails;
using FluentValidation;

namespace valdaRia.Delivery.Domain.Validations.Emails
{
    public class SendTaskScheduleEmailValidation : AbstractValidator<ProcessTaskScheduleEmailDeliveryCommand>
    {
        public SendTaskScheduleEmailValidation()
        {
            RuleFor(x => x.ETaxNo).NotEmpty();
            RuleFor(x => x.DocumentNo).NotEmpty();
        }
    }
}
