/*
 * Names the e-tax number whose e-mail delivery task should run. The number is set only at
 * construction.
 */
using valdaRia.Delivery.Domain.Validations.Emails;
using valdaRia.Domain.Core.Commands;

namespace valdaRia.Delivery.Domain.Commands.Emails
{
    public class ProcessTaskEmailDeliveryCommand : Command
    {
        public ProcessTaskEmailDeliveryCommand(string eTaxNo)
        {
            ETaxNo = eTaxNo;
        }

        public string ETaxNo { get; protected set; }

        public override bool IsValid()
        {
            // Each call builds a fresh validator and stores its outcome in ValidationResult.
            ValidationResult = new SendTaskEmailValidation().Validate(this);
            return ValidationResult.IsValid;
        }
    }
}
