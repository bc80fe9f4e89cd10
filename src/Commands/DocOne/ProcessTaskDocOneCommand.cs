using System.Runtime.Serialization;
using valdaRia.Domain.Core.Commands;
using valdaRia.Delivery.Domain.Commands.DocOne;
using valdaRia.Delivery.Domain.Validations.DocOne;
using MediatR;

namespace valdaRia.Delivery.Domain.Commands.DocOne;

/// <summary>
/// Command that starts the DocOne task for a single eTax number.
/// </summary>
[DataContract]
public partial class ProcessTaskDocOneCommand(string eTaxNo) : Command
{
    /// <summary>
    /// Gets or sets the eTax number associated with the DocOne task.
    /// </summary>
    [DataMember] public string ETaxNo { get; set; } = eTaxNo;

    /// <summary>
    /// Fails when ETaxNo is null, empty or whitespace.
    /// </summary>
    public override bool IsValid()
    {
        ValidationResult = new ProcessTaskDocOneValidation().Validate(this);
        return ValidationResult.IsValid;
    }
}
