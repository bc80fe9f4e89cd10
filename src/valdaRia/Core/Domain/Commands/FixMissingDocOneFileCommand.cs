using FluentValidation;
using valdaRia.Domain.Core.Commands;

namespace valdaRia.Core.Domain.Commands
{
    /// <summary>
    /// Records a document's PDF as its DocOne file when the archive has none for it.
    /// </summary>
    public class FixMissingDocOneFileCommand : Command
    {
        public FixMissingDocOneFileCommand(string eTaxNo, string documentNo)
        {
            ETaxNo = eTaxNo;
            DocumentNo = documentNo;
        }

        public string ETaxNo { get; }
        public string DocumentNo { get; }

        public override bool IsValid()
        {
            var validator = new InlineValidator<FixMissingDocOneFileCommand>();
            validator.RuleFor(x => x.ETaxNo).NotEmpty();
            validator.RuleFor(x => x.DocumentNo).NotEmpty();
            ValidationResult = validator.Validate(this);
            return ValidationResult.IsValid;
        }
    }
}
