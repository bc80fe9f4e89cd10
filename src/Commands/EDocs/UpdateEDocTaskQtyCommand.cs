using valdaRia.Delivery.Domain.Validations.EDocs;
using valdaRia.Domain.Core.Commands;
using System;

namespace valdaRia.Delivery.Domain.Commands.EDocs
{
    public class UpdateEDocTaskQtyCommand : Command
    {
        /// <summary>
        /// IncrementalQty is added to the current quantity and must be above zero; Type is a free
        /// string.
        /// </summary>
        public UpdateEDocTaskQtyCommand(string jobOrderNo, int incrementalQty, string type)
        {
            JobOrderNo = jobOrderNo;
            IncrementalQty = incrementalQty;
            Type = type;
        }

        public string JobOrderNo { get; set; }
        public int IncrementalQty { get; set; }
        public string Type { get; set; }

        public override bool IsValid()
        {
            ValidationResult = new UpdateEDocTaskQtyValidation().Validate(this);
            return ValidationResult.IsValid;
        }
    }
}
