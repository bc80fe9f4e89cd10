/*
 * Requests a scheduled transfer run for a company between two dates given as strings, optionally
 * narrowed by product code and template number. The batch size is a settable property.
 */
using valdaRia.Delivery.Domain.Validations.EDocs;
using valdaRia.Domain.Core.Commands;

namespace valdaRia.Delivery.Domain.Commands.EbXmls
{
    public class ProcessTaskTransferRdScheduleCommand : Command
    {
        /// <summary>
        /// The dates are stored as text without parsing here. Product code and template number
        /// default to null when omitted.
        /// </summary>
        public ProcessTaskTransferRdScheduleCommand(string companyCode, string dateBegin, string dateEnd, string productCode = null, string templateNo = null)
        {
            CompanyCode = companyCode;
            DateBegin = dateBegin;
            DateEnd = dateEnd;
            ProductCode = productCode; 
            TemplateNo = templateNo;
        }
        public string CompanyCode { get; set; }
        public string DateBegin { get; set; }
        public string DateEnd { get; set; }
        public string ProductCode { get; set; }
        public string TemplateNo { get; set; }

        public int BatchSize { get; set; } = 1000; // ตั้ง default เป็น 1000
        public override bool IsValid()
        {
            // Each call builds a fresh validator and replaces ValidationResult with its outcome.
            ValidationResult = new ProcessTaskTransferRdScheduleValidation().Validate(this);
            return ValidationResult.IsValid;
        }
    }
}
