/*
 * Command naming one e-tax number for an SMS delivery task; IsValid runs SendTaskSmsValidation and
 * keeps the outcome on the inherited ValidationResult.
 */
using valdaRia.Delivery.Domain.Validations.Sms;
using valdaRia.Domain.Core.Commands;

namespace valdaRia.Delivery.Domain.Commands.Sms;

public class ProcessTaskSmsDeliveryCommand : Command
{
    public ProcessTaskSmsDeliveryCommand(string eTaxNo)
    {
        ETaxNo = eTaxNo;
    }

    public string ETaxNo { get; protected set; }

    public override bool IsValid()
    {
        ValidationResult = new SendTaskSmsValidation().Validate(this);
        return ValidationResult.IsValid;
    }    
}
