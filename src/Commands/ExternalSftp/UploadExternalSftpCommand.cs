/*
 * Describes a file upload to an external SFTP target: the e-tax number, the document, source and
 * target paths, and whether to overwrite. It is built from its integration event or from explicit
 * values.
 */
using valdaRia.Delivery.Domain.IntegrationEvents;
using valdaRia.Delivery.Domain.Validations.Prints;
using valdaRia.Domain.Core.Commands;

namespace valdaRia.Delivery.Domain.Commands.ExternalSftp
{
    public class UploadExternalSftpCommand : Command
    {

        public string ETaxNo { get; protected set; }
        public string DocumentNo { get; protected set; }
        public string Source { get; protected set; }
        public string Target { get; protected set; }
        /// <summary>
        /// Only constructors or subclasses can set this flag or the other values.
        /// </summary>
        public bool IsOverride { get; protected set; }

        /// <summary>
        /// Copies all five values one to one from the integration event.
        /// </summary>
        public UploadExternalSftpCommand(UploadExternalSftpIntegrationEvent @event)
        {
            ETaxNo = @event.ETaxNo;
            DocumentNo = @event.DocumentNo;
            Source = @event.Source;
            Target = @event.Target;
            IsOverride = @event.IsOverride;
        }

        public UploadExternalSftpCommand(string eTaxNo, string documentNo, string source, string target, bool isOverride)
        {
            ETaxNo = eTaxNo;
            DocumentNo = documentNo;
            Source = source;
            Target = target;
            IsOverride = isOverride;
        }

        public override bool IsValid()
        {
            // Each call builds a fresh validator and stores its outcome in ValidationResult.
            ValidationResult = new UploadExternalSftpValidation().Validate(this);
            return ValidationResult.IsValid;
        }
    }
}
