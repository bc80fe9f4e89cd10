using System.Runtime.Serialization;
using valdaRia.Domain.Core.Commands;
using valdaRia.Delivery.Domain.Commands.DocOne;
using valdaRia.Delivery.Domain.Validations.DocOne;
using MediatR;

namespace valdaRia.Delivery.Domain.Commands.DocOne;

/// <summary>
/// Command for logging a file info list request for the listed documents. Method and DocIds must be
/// non-empty.
/// </summary>
[DataContract]
public partial class DocOneAccessLogGetFileInfoListCommand(string method, string ipAddress, List<int> docIds) : Command
{
    /// <summary>
    /// Gets or sets the method associated with the file retrieval.
    /// </summary>
    [DataMember] public string Method { get; set; } = method;
    /// <summary>
    /// Gets or sets the IP address of the requester.
    /// </summary>
    [DataMember] public string IpAddress { get; set; } = ipAddress;
    /// <summary>
    /// Gets or sets the list of document IDs for which file information is requested.
    /// </summary>
    [DataMember] public List<int> DocIds { get; set; } = docIds;

    /// <summary>
    /// Replaces ValidationResult on each call; an empty DocIds list fails, so an empty request is
    /// never logged.
    /// </summary>
    public override bool IsValid()
    {
        ValidationResult = new DocOneAccessLogGetFileInfoListValidation().Validate(this);
        return ValidationResult.IsValid;
    }
}
