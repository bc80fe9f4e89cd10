using FluentValidation.Results;
using MediatR;

namespace valdaRia.Domain.Core.Commands
{
    /// <summary>
    /// Base of every command sent through the mediator; the handler answers true on success.
    /// </summary>
    public abstract class Command : IRequest<bool>
    {
        public DateTime Timestamp { get; private set; } = DateTime.Now;

        public ValidationResult ValidationResult { get; set; }

        public abstract bool IsValid();
    }
}
