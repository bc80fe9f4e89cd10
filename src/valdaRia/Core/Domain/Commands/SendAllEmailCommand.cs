/*
 * Wraps a SendAllJobDetail request as a command whose validity SendAllJobDetailValidation decides.
 */
using valdaRia.Core.Domain.Validations;
using valdaRia.Domain.Core.Commands;
using valdaRia.Domain.Core.Models;

namespace valdaRia.Core.Domain.Commands
{
    public class SendAllEmailCommand : Command
    {
        public SendAllJobDetail Command { get; set; }

        public SendAllEmailCommand(SendAllJobDetail request)
        {
            Command = request;
        }

        public override bool IsValid()
        {
            // Validates the wrapped request rather than the command itself, and stores the result
            // for error reporting.
            ValidationResult = new SendAllJobDetailValidation().Validate(Command);
            return ValidationResult.IsValid;
        }
    }
}
