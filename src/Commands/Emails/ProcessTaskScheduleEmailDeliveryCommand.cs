/*
 * Names the e-tax number, document and language for a scheduled e-mail delivery. IsValid stores
 * the validator's result.
 */
using valdaRia.Delivery.Domain.Validations.Emails;
using valdaRia.Domain.Core.Commands;

namespace valdaRia.Delivery.Domain.Commands.Emails
{
    public class ProcessTaskScheduleEmailDeliveryCommand : Command
    {
        /// <summary>
        /// Language is passed through as given; the validator does not check it.
        /// </summary>
        public ProcessTaskScheduleEmailDeliveryCommand(string eTaxNo, string documentNo, string language)
        {
            ETaxNo = eTaxNo;
            DocumentNo = documentNo;
            Language = language;
        }

        /// <summary>
        /// Protected setters leave these three values fixed after construction, except from
        /// subclasses.
        /// </summary>
        public string ETaxNo { get; protected set; }
        public string DocumentNo { get; protected set; }
        public string Language { get; protected set; }

        public override bool IsValid()
        {
            ValidationResult = new SendTaskScheduleEmailValidation().Validate(this);
            return ValidationResult.IsValid;
        }
    }
}
