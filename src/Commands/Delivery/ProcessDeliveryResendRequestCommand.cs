/*
 * Command carrying a last-sync time string. IsValid builds a new
 * ProcessDeliveryResendRequestValidator, stores the result in ValidationResult from the Command
 * base and returns that result's IsValid flag.
 */
using System.Runtime.Serialization;
using valdaRia.Domain.Core.Commands;
using valdaRia.Delivery.Domain.Validations.Delivery;
using FluentValidation;

namespace valdaRia.Delivery.Domain.Commands.Delivery;

[DataContract]
public partial class ProcessDeliveryResendRequestCommand(string lastSyncTime) : Command
{
    [DataMember]
    public string LastSyncTime { get; set; } = lastSyncTime;
    
    public override bool IsValid()
    {
        ValidationResult = new ProcessDeliveryResendRequestValidator().Validate(this);
        return ValidationResult.IsValid;
    }
}
