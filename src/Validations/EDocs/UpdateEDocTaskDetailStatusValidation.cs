/*
 * Requires the job order, account, document and status id of a detail status update; if StatusId
 * is numeric, NotEmpty rejects zero.
 */
using valdaRia.Delivery.Domain.Commands.EDocs;
using FluentValidation;

namespace valdaRia.Delivery.Domain.Validations.EDocs
{
    public class UpdateEDocTaskDetailStatusValidation : AbstractValidator<UpdateEDocTaskDetailStatusCommand>
    {
        public UpdateEDocTaskDetailStatusValidation()
        {
            RuleFor(x => x.JobOrderNo).NotEmpty();
            RuleFor(x => x.AccountNo).NotEmpty();
            RuleFor(x => x.DocumentNo).NotEmpty();
            RuleFor(x => x.StatusId).NotEmpty();
        }
    }
}
