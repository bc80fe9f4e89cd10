/*
 * Validates a command that adds detail rows to an EDoc task, using FluentValidation. Job order
 * number, a positive TemplateId and Type are always required. The delivery type passed to the
 * constructor then picks one per-item validator, email or SMS, which RuleForEach applies to every
 * entry in Details. The two item validators differ only in requiring EmailAddress1 or
 * TelephoneNumber.
 */
using valdaRia.Delivery.Domain.Commands.EDocs;
using valdaRia.Delivery.Domain.Models.Constants;
using valdaRia.Delivery.Domain.ViewModels;
using FluentValidation;

namespace valdaRia.Delivery.Domain.Validations.EDocs
{
    public class AddEDocTaskDetailValidation : AbstractValidator<AddEDocTaskDetailCommand>
    {
        public AddEDocTaskDetailValidation(DeliveryType type)
        {
            RuleFor(x => x.JobOrderNo).NotEmpty();
            RuleFor(x => x.TemplateId).GreaterThan(0);
            RuleFor(x => x.Type).NotEmpty();

            // The flags come from the constructor argument, not from the command's Type. Email is
            // tested first, so a type with both Email and Sms gets only the email rules, and a
            // type with neither flag gets no item rules.
            if (type.HasFlag(DeliveryType.Email))
                RuleForEach(x => x.Details).SetValidator(new EDocTaskDetailValidationEmail());
            else if (type.HasFlag(DeliveryType.Sms))
                RuleForEach(x => x.Details).SetValidator(new EDocTaskDetailValidationSms());
        }
    }

    public class EDocTaskDetailValidationEmail : AbstractValidator<EDocTaskDetailViewModel>
    {
        public EDocTaskDetailValidationEmail()
        {
            RuleFor(x => x.AccountNo).NotEmpty();
            RuleFor(x => x.DocumentNo).NotEmpty();
            RuleFor(x => x.EmailAddress1).NotEmpty();
            RuleFor(x => x.AccountName).NotEmpty();
        }
    }

    public class EDocTaskDetailValidationSms : AbstractValidator<EDocTaskDetailViewModel>
    {
        public EDocTaskDetailValidationSms()
        {
            RuleFor(x => x.AccountNo).NotEmpty();
            RuleFor(x => x.DocumentNo).NotEmpty();
            RuleFor(x => x.TelephoneNumber).NotEmpty();
            RuleFor(x => x.AccountName).NotEmpty();
        }
    }
}
