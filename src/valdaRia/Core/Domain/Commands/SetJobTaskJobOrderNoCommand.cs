/*
 * Carries a job order number to set on the job task with the given eTax number.
 */
using FluentValidation;
using valdaRia.Domain.Core.Commands;

namespace valdaRia.Core.Domain.Commands
{
    /// <summary>
    /// Links a job task to the eDoc task that delivers it.
    /// </summary>
    public class SetJobTaskJobOrderNoCommand : Command
    {
        public SetJobTaskJobOrderNoCommand(string eTaxNo, string jobOrderNo)
        {
            ETaxNo = eTaxNo;
            JobOrderNo = jobOrderNo;
        }

        public string ETaxNo { get; }
        public string JobOrderNo { get; }

        /// <summary>
        /// Both values must be non-empty; a whitespace-only value fails NotEmpty.
        /// </summary>
        public override bool IsValid()
        {
            var validator = new InlineValidator<SetJobTaskJobOrderNoCommand>();
            validator.RuleFor(x => x.ETaxNo).NotEmpty();
            validator.RuleFor(x => x.JobOrderNo).NotEmpty();
            ValidationResult = validator.Validate(this);
            return ValidationResult.IsValid;
        }
    }
}
