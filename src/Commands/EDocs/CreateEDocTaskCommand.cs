/*
 * Describes an e-document task to create: customer, product, template number, cycle date and
 * delivery type, with optional minimum and maximum delay times. IsValid stores the validator's
 * result in ValidationResult.
 */
using valdaRia.Delivery.Domain.Validations.EDocs;
using valdaRia.Domain.Core.Commands;
using System;

namespace valdaRia.Delivery.Domain.Commands.EDocs
{
    public class CreateEDocTaskCommand : Command
    {
        public CreateEDocTaskCommand(string customerCode, string productCode, string templateNo, DateTime cycle, Models.Constants.DeliveryType type)
        {
            CustomerCode = customerCode;
            ProductCode = productCode;
            Cycle = cycle;
            TemplateNo = templateNo;
            Type = type;
        }

        public string CustomerCode {get; set; }
        public string ProductCode { get; set; }
        public string TemplateNo { get; set; }
        public DateTime Cycle { get; set; }
        public Models.Constants.DeliveryType Type { get; set; }
        /// <summary>
        /// Both delay times are outside the constructor, so they are null unless set through their
        /// properties after construction.
        /// </summary>
        public int? MinDelayTime { get; set; }
        public int? MaxDelayTime { get; set; }

        public override bool IsValid()
        {
            // Validation covers the constructor fields; the delay bounds are not checked.
            ValidationResult = new CreateEDocTaskValidation().Validate(this);
            return ValidationResult.IsValid;
        }
    }
}
