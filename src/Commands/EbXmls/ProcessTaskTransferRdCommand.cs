/*
 * Names the e-tax number whose transfer task should run, with a batch size that is settable and
 * starts at 1000.
 */
using valdaRia.Delivery.Domain.Validations.EDocs;
using valdaRia.Domain.Core.Commands;

namespace valdaRia.Delivery.Domain.Commands.EbXmls
{
    public class ProcessTaskTransferRdCommand : Command
    {

        public ProcessTaskTransferRdCommand(string eTaxNo)
        {
            ETaxNo = eTaxNo;
        }
        public string ETaxNo { get; set; }

        /// <summary>
        /// The batch size is not a constructor parameter, so it keeps 1000 unless set after
        /// construction.
        /// </summary>
        public int BatchSize { get; set; } = 1000;
        public override bool IsValid()
        {
            ValidationResult = new ProcessTaskTransferRdValidation().Validate(this);
            return ValidationResult.IsValid;
        }
    }
}
