/*
 * Requires ETaxNo, Source and Target on an external SFTP upload command; only their presence is
 * checked, not the form of either value.
 */
using valdaRia.Delivery.Domain.Commands.ExternalSftp;
using FluentValidation;

namespace valdaRia.Delivery.Domain.Validations.Prints
{
    public class UploadExternalSftpValidation : AbstractValidator<UploadExternalSftpCommand>
    {
        public UploadExternalSftpValidation()
        {
            RuleFor(x => x.ETaxNo).NotEmpty();
            RuleFor(x => x.Source).NotEmpty();
            RuleFor(x => x.Target).NotEmpty();
        }
    }
}
