/*
 * Requires both ETaxNo and DocumentNo on an ebXML upload command; a null, empty or default value
 * in either fails validation.
 */
using valdaRia.Delivery.Domain.Commands.EbXmls;
using FluentValidation;

namespace valdaRia.Delivery.Domain.Validations.EDocs
{
    public class UploadEbXmlValidation : AbstractValidator<UploadEbXmlCommand>
    {
        public UploadEbXmlValidation()
        {
            RuleFor(x => x.ETaxNo).NotEmpty();
            RuleFor(x => x.DocumentNo).NotEmpty();
        }
    }
}
