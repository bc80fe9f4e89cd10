/*
 * Carries one email delivery attempt to its handler and requires the eTax number, document number
 * and address.
 */
using FluentValidation;
using valdaRia.Domain.Core.Commands;
using valdaRia.Domain.Core.Models;

namespace valdaRia.Core.Domain.Commands
{
    /// <summary>
    /// Records one email delivery attempt of a document to one address.
    /// </summary>
    public class AddEmailDeliveryReportCommand : Command
    {
        /// <summary>
        /// The reject reason, job order number and resend request id are optional and stay null
        /// when left out.
        /// </summary>
        public AddEmailDeliveryReportCommand(string eTaxNo, string documentNo, string email, bool isValidEmail, string rejectReason = null, string jobOrderNo = null, int? resendRequestId = null)
        {
            ETaxNo = eTaxNo;
            DocumentNo = documentNo;
            Email = email;
            IsValidEmail = isValidEmail;
            RejectReason = rejectReason;
            JobOrderNo = jobOrderNo;
            ResendRequestId = resendRequestId;
        }

        public string ETaxNo { get; }
        public string DocumentNo { get; }
        public string Email { get; }
        /// <summary>
        /// IsValidEmail is not validated; the handler only uses it to choose the SUCCESS or FAIL
        /// status.
        /// </summary>
        public bool IsValidEmail { get; }
        public string RejectReason { get; }
        public string JobOrderNo { get; }
        public int? ResendRequestId { get; }
        public Product Product { get; set; }

        /// <summary>
        /// A new validator is built on each call. NotEmpty rejects null, empty and whitespace-only
        /// strings. The result is kept in ValidationResult so the handler can report its errors.
        /// </summary>
        public override bool IsValid()
        {
            var validator = new InlineValidator<AddEmailDeliveryReportCommand>();
            validator.RuleFor(x => x.ETaxNo).NotEmpty();
            validator.RuleFor(x => x.DocumentNo).NotEmpty();
            validator.RuleFor(x => x.Email).NotEmpty();
            ValidationResult = validator.Validate(this);
            return ValidationResult.IsValid;
        }
    }
}
