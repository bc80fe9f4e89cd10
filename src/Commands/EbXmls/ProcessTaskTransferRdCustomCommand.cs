/*
 * Requests a transfer run for one company over an explicit date range. The company code and both
 * dates are set by the constructor and stay publicly settable. IsValid stores the validator's
 * result.
 */
using valdaRia.Delivery.Domain.Models.TOne;
using valdaRia.Delivery.Domain.Validations.EDocs;
using valdaRia.Domain.Core.Commands;
using System;

namespace valdaRia.Delivery.Domain.Commands.EbXmls
{
    public class ProcessTaskTransferRdCustomCommand : Command
    {

        /// <summary>
        /// The date range is passed through unchecked; nothing checks that start comes before end.
        /// </summary>
        public ProcessTaskTransferRdCustomCommand(string companyCode, DateTime dateStart, DateTime dateEnd)
        {
            CompanyCode = companyCode;
            DateStart = dateStart;
            DateEnd = dateEnd;
        }

        public string CompanyCode { get; set; }
        public DateTime DateStart { get; set; }
        public DateTime DateEnd { get; set; }

        public override bool IsValid()
        {
            // Each call builds a fresh validator and replaces ValidationResult with its outcome.
            ValidationResult = new ProcessTaskTransferRdCustomValidation().Validate(this);
            return ValidationResult.IsValid;
        }
    }
}
