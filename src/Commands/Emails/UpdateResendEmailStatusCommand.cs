using valdaRia.Delivery.Domain.Validations.Emails;
using valdaRia.Domain.Core.Commands;

namespace valdaRia.Delivery.Domain.Commands.Emails
{
    public class UpdateResendEmailStatusCommand : Command
    {
        public string ETaxNo { get; set; }
        public string DocumentNo { get; set; }

        /// <summary>
        /// Both keys identify the document whose resend status is updated; neither may be empty.
        /// </summary>
        public UpdateResendEmailStatusCommand(string eTaxNo, string documentNo)
        {
            ETaxNo = eTaxNo;
            DocumentNo = documentNo;
        }

        public override bool IsValid()
        {
            ValidationResult = new UpdateResendEmailStatusValidation().Validate(this);
            return ValidationResult.IsValid;
        }
    }
}
