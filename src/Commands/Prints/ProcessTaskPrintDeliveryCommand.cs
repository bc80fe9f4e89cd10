/*
 * Requests a print delivery for an e-tax number and document, with an optional print number and
 * cycle date.
 */
using valdaRia.Delivery.Domain.Validations.Prints;
using valdaRia.Domain.Core.Commands;
using System;

namespace valdaRia.Delivery.Domain.Commands.Prints
{
    public class ProcessTaskPrintDeliveryCommand : Command
    {
        public ProcessTaskPrintDeliveryCommand(string eTaxNo, string documentNo, string printNo = null, DateTime? dateCycle = null)
        {
            ETaxNo = eTaxNo;
            DocumentNo = documentNo;
            // When no print number is given, the e-tax number is used instead. For example,
            // ("ET01", "D1") gives a PrintNo of "ET01".
            PrintNo = printNo ?? eTaxNo;
            // An omitted cycle date stays null.
            DateCycle = dateCycle;
        }

        public string ETaxNo { get; protected set; }
        public string DocumentNo { get; protected set; }
        public string PrintNo { get; protected set; }
        public DateTime? DateCycle { get; protected set; }

        public override bool IsValid()
        {
            ValidationResult = new SendTaskPrintValidation().Validate(this);
            return ValidationResult.IsValid;
        }
    }
}
