/*
 * Carries the identifiers for a scheduled SMS delivery of one document and checks itself with
 * SendTaskScheduleSmsValidation before it is handled. The first constructor covers the plain case.
 * The second also sets an override phone number and a resend request id, which stay null when the
 * first constructor is used.
 */
using valdaRia.Delivery.Domain.Validations.Sms;
using valdaRia.Domain.Core.Commands;

namespace valdaRia.Delivery.Domain.Commands.Sms
{
    public class ProcessTaskScheduleSmsDeliveryCommand : Command
    {
        public ProcessTaskScheduleSmsDeliveryCommand(
            string eTaxNo,
            string documentNo)
        {
            ETaxNo = eTaxNo;
            DocumentNo = documentNo;
        }

        public ProcessTaskScheduleSmsDeliveryCommand(
            string eTaxNo,
            string documentNo,
            string overrideTelNo,
            int? resendRequestId)
        {
            ETaxNo = eTaxNo;
            DocumentNo = documentNo;
            OverrideTelNo = overrideTelNo;
            ResendRequestId = resendRequestId;
        }

        public string ETaxNo { get; protected set; }
        public string DocumentNo { get; protected set; }
        public int? ResendRequestId { get; protected set; }
        public string OverrideTelNo { get; protected set; }
        /// <summary>
        /// Unlike the other properties this has a public setter, so it is assigned after
        /// construction and not through either constructor.
        /// </summary>
        public string NewPassword { get; set; }

        public override bool IsValid()
        {
            ValidationResult = new SendTaskScheduleSmsValidation().Validate(this);
            return ValidationResult.IsValid;
        }
    }
}
