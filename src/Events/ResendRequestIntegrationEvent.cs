/*
 * Integration event describing a resend request: its id, the documents to resend (each named by
 * e-tax number and document number), and the delivery method with its delivery details.
 */
using EventBus.Events;
using System.Collections.Generic;

namespace valdaRia.Delivery.Domain.Events;

public class ResendRequestIntegrationEvent : IntegrationEvent
{
    public int ResendRequestId { get; set; }

    public List<ResendRequestDocument> JobTaskDetails { get; set; }

    public Core.Domain.Models.Enums.DeliveryMethod DeliveryMethod { get; set; }
    public string DeliveryInfo { get; set; }
}

public class ResendRequestDocument
{
    public string EtaxNo { get; set; }
    public string DocumentNo { get; set; }
}
