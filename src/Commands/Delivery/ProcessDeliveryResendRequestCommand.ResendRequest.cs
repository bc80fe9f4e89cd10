/*
 * Holds the data for resending documents: the request id, the documents, the delivery method and
 * the delivery info, all with public setters.
 */
using valdaRia.Delivery.Domain.Events;
using valdaRia.Delivery.Domain.Validations.Delivery;
using valdaRia.Domain.Core.Commands;
using System.Collections.Generic;
using valdaRia.Core.Domain.Models.Enums;

namespace valdaRia.Delivery.Domain.Commands.Delivery
{
    /// <summary>
    /// Properties are set after construction.
    /// </summary>
    public partial class ProcessDeliveryResendRequestCommand : Command
    {
        /// <summary>
        /// Chains to the class's one-argument constructor with a null argument.
        /// </summary>
        public ProcessDeliveryResendRequestCommand() : this(null)
        {
        }

        public int ResendRequestId { get; set; }
        public List<ResendRequestDocument> Documents { get; set; }
        public DeliveryMethod DeliveryMethod { get; set; }
        public string DeliveryInfo { get; set; }
    }
}
