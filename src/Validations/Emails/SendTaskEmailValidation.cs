/*
 * Accepts an email delivery command only when its ETaxNo is non-empty; this validator checks no
 * other field.
 */
using valdaRia.Delivery.Domain.Commands.Emails;
using FluentValidation;

namespace valdaRia.Delivery.Domain.Validations.Emails
{
    public class SendTaskEmailValidation : AbstractValidator<ProcessTaskEmailDeliveryCommand>
    {
        public SendTaskEmailValidation()
        {
            RuleFor(x => x.ETaxNo).NotEmpty();
        }
    }
}
