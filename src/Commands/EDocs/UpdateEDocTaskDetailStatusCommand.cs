/*
 * Identifies one task detail by job order, account and document number and carries the status id
 * to apply. IsValid stores the validator's result in ValidationResult.
 */
using valdaRia.Delivery.Domain.Validations.EDocs;
using valdaRia.Domain.Core.Commands;

namespace valdaRia.Delivery.Domain.Commands.EDocs
{
    public class UpdateEDocTaskDetailStatusCommand : Command
    {
        public UpdateEDocTaskDetailStatusCommand(string jobOrderNo, string accountNo, string documentNo, int statusId)
        {
            JobOrderNo = jobOrderNo;
            AccountNo = accountNo;
            DocumentNo = documentNo;
            StatusId = statusId;
        }
        public string JobOrderNo {get; set;}
        public string AccountNo { get; set; }
        public string DocumentNo { get; set; }
        public int StatusId { get; set; }

        public override bool IsValid()
        {
            // Each call builds a fresh validator and overwrites ValidationResult.
            ValidationResult = new UpdateEDocTaskDetailStatusValidation().Validate(this);
            return ValidationResult.IsValid;
        }
    }
}
