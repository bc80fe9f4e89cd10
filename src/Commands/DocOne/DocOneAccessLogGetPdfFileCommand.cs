using System.Runtime.Serialization;
using valdaRia.Domain.Core.Commands;
using valdaRia.Delivery.Domain.Commands.DocOne;
using valdaRia.Delivery.Domain.Validations.DocOne;
using MediatR;

namespace valdaRia.Delivery.Domain.Commands.DocOne;

/// <summary>
/// Command for logging a PDF file request for the listed documents. It carries the same fields as
/// the download and file list commands.
/// </summary>
[DataContract]
public partial class DocOneAccessLogGetPdfFileCommand(string method, string ipAddress, List<int> docIds) : Command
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
    /// A null or empty Method, or an empty DocIds list, makes this return false.
    /// </summary>
    public override bool IsValid()
    {
        ValidationResult = new DocOneAccessLogGetPdfFileValidation().Validate(this);
        return ValidationResult.IsValid;
    }
}
