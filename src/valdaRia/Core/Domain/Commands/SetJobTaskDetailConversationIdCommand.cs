/*
 * Carries the conversation id to store on one document, identified by its eTax and document
 * numbers.
 */
using FluentValidation;
using valdaRia.Domain.Core.Commands;

namespace valdaRia.Core.Domain.Commands
{
    public class SetJobTaskDetailConversationIdCommand : Command
    {
        /// <summary>
        /// The conversation id is the second argument and the document number the last. All are
        /// strings, so swapping them still compiles and validates.
        /// </summary>
        public SetJobTaskDetailConversationIdCommand(string eTaxNo, string conversationId, string documentNo)
        {
            ETaxNo = eTaxNo;
            ConversationId = conversationId;
            DocumentNo = documentNo;
        }

        public string ETaxNo { get; }
        public string ConversationId { get; }
        public string DocumentNo { get; }

        /// <summary>
        /// All three values must be non-empty; a whitespace-only value fails too.
        /// </summary>
        public override bool IsValid()
        {
            var validator = new InlineValidator<SetJobTaskDetailConversationIdCommand>();
            validator.RuleFor(x => x.ETaxNo).NotEmpty();
            validator.RuleFor(x => x.DocumentNo).NotEmpty();
            validator.RuleFor(x => x.ConversationId).NotEmpty();
            ValidationResult = validator.Validate(this);
            return ValidationResult.IsValid;
        }
    }
}
