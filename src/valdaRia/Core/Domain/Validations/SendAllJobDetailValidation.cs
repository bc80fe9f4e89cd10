using FluentValidation;
using valdaRia.Domain.Core.Models;

namespace valdaRia.Core.Domain.Validations
{
    /// <summary>
    /// A re-queue request needs the company and a date range that does not run backwards.
    /// </summary>
    public class SendAllJobDetailValidation : AbstractValidator<SendAllJobDetail>
    {
        public SendAllJobDetailValidation()
        {
            RuleFor(x => x.CompanyCode).NotEmpty();
            RuleFor(x => x.DateEnd).GreaterThanOrEqualTo(x => x.DateStart);
        }
    }
}
