/*
 * Wraps a SendAllJobDetail request so that it travels as a command.
 */
using valdaRia.Core.Domain.Validations;
using valdaRia.Domain.Core.Commands;
using valdaRia.Domain.Core.Models;

namespace valdaRia.Delivery.Domain.Commands.Sms
{
    public class SendAllSmsCommand : Command
    {
        public SendAllJobDetail Command { get; set; }
        public SendAllSmsCommand(SendAllJobDetail request)
        {
            Command = request;
        }
        public override bool IsValid()
        {
            // Validates the wrapped job detail, not the command, and does not store the outcome in
            // ValidationResult.
            return new SendAllJobDetailValidation().Validate(Command).IsValid;
        }
    }
}
