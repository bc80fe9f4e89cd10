using System.Runtime.Serialization;
using valdaRia.Domain.Core.Commands;
using valdaRia.Delivery.Domain.Commands.DocOne;
using valdaRia.Delivery.Domain.Validations.DocOne;
using MediatR;

namespace valdaRia.Delivery.Domain.Commands.DocOne;

/// <summary>
/// Command for logging a portal download of the listed documents. IsValid() must be called before
/// dispatch; it stores the result in ValidationResult.
/// </summary>
[DataContract]
public partial class DocOneAccessLogDownloadCommand(string method, string ipAddress, List<int> docIds) : Command
{
    /// <summary>
    /// Gets or sets the method associated with the access log.
    /// </summary>
    [DataMember] public string Method { get; set; } = method;
    /// <summary>
    /// Gets or sets the IP address associated with the access log.
    /// </summary>
    [DataMember] public string IpAddress { get; set; } = ipAddress;
    /// <summary>
    /// Gets or sets the list of document IDs associated with the access log.
    /// </summary>
    [DataMember] public List<int> DocIds { get; set; } = docIds;

    /// <summary>
    /// Rebuilds ValidationResult on each call, so the result always reflects the current property
    /// values.
    /// </summary>
    public override bool IsValid()
    {
        ValidationResult = new DocOneAccessLogDownloadValidation().Validate(this);
        return ValidationResult.IsValid;
    }
}
