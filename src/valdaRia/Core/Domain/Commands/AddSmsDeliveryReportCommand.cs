/*
 * Carries one SMS delivery attempt to its handler and requires the eTax number, document number
 * and telephone number.
 */
using FluentValidation;
using valdaRia.Domain.Core.Commands;

namespace valdaRia.Core.Domain.Commands
{
    /// <summary>
    /// Records one SMS delivery attempt of a document to one number.
    /// </summary>
    public class AddSmsDeliveryReportCommand : Command
    {
        /// <summary>
        /// The reject reason, job order number and resend request id are optional and default to
        /// null.
        /// </summary>
        public AddSmsDeliveryReportCommand(string eTaxNo, string documentNo, string telephoneNo, bool isValidTelNo, string rejectReason = null, string jobOrderNo = null, int? resendRequestId = null)
        {
            ETaxNo = eTaxNo;
            DocumentNo = documentNo;
            TelephoneNo = telephoneNo;
            IsValidTelNo = isValidTelNo;
            RejectReason = rejectReason;
            JobOrderNo = jobOrderNo;
            ResendRequestId = resendRequestId;
        }

        public string ETaxNo { get; }
        public string DocumentNo { get; }
        public string TelephoneNo { get; }
        /// <summary>
        /// The handler uses this flag both for the report's status and for the detail's SmsStatus.
        /// </summary>
        public bool IsValidTelNo { get; }
        public string RejectReason { get; }
        public string JobOrderNo { get; }
        public int? ResendRequestId { get; }

        /// <summary>
        /// NotEmpty rejects null, empty and whitespace-only values. The result is stored in
        /// ValidationResult for the handler's error notification.
        /// </summary>
        public override bool IsValid()
        {
            var validator = new InlineValidator<AddSmsDeliveryReportCommand>();
            validator.RuleFor(x => x.ETaxNo).NotEmpty();
            validator.RuleFor(x => x.DocumentNo).NotEmpty();
            validator.RuleFor(x => x.TelephoneNo).NotEmpty();
            ValidationResult = validator.Validate(this);
            return ValidationResult.IsValid;
        }
    }
}
