/*
 * A bus message naming a company and a DateTime range. The delivery handler passes it on unchanged
 * to the custom transfer command.
 */
using System;
using EventBus.Events;

namespace valdaRia.Delivery.Domain.IntegrationEvents;

public class ProcessTaskTransferRdCustomEvent : IntegrationEvent
{
    public ProcessTaskTransferRdCustomEvent(string companyCode, DateTime dateStart, DateTime dateEnd)
    {
        CompanyCode = companyCode;
        DateStart = dateStart;
        DateEnd = dateEnd;
    }

    public string CompanyCode { get; set; }
    public DateTime DateStart { get; set; }
    public DateTime DateEnd { get; set; }
}
