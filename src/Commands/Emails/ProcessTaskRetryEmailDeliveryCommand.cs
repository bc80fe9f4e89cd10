/*
 * A command with no data whose IsValid always returns false, so any handler that checks IsValid
 * rejects it.
 */
using valdaRia.Domain.Core.Commands;

namespace valdaRia.Delivery.Domain.Commands.Emails
{
    public class ProcessTaskRetryEmailDeliveryCommand : Command
    {
        public ProcessTaskRetryEmailDeliveryCommand()
        {
        }

        public override bool IsValid()
        {
            return false;
        }
    }
}
