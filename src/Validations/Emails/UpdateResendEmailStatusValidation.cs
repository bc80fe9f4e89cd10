/*
 * Requires ETaxNo and DocumentNo before a resend-email status update is accepted; FluentValidation
 * reports one failure for each field left empty.
 */
using valdaRia.Delivery.Domain.Commands.Emails;
using FluentValidation;

namespace valdaRia.Delivery.Domain.Validations.Emails
{
    public class UpdateResendEmailStatusValidation : AbstractValidator<UpdateResendEmailStatusCommand>
    {
        public UpdateResendEmailStatusValidation()
        {
            RuleFor(x => x.ETaxNo).NotEmpty();
            RuleFor(x => x.DocumentNo).NotEmpty();
        }
    }
}
