/*
 * A bus message for a scheduled transfer. Its dates are plain strings passed on unparsed.
 * ProductCode and TemplateNo default to null, and the handler forwards them as they are.
 */
using EventBus.Events;

namespace valdaRia.Delivery.Domain.IntegrationEvents;

public class ProcessTaskTransferRdScheduleIntegrationEvent : IntegrationEvent
{
    public ProcessTaskTransferRdScheduleIntegrationEvent(string companyCode, string dateBegin, string dateEnd, string? productCode = null, string? templateNo = null)
    {
        CompanyCode = companyCode;
        DateBegin = dateBegin;
        DateEnd = dateEnd;
        ProductCode = productCode;
        TemplateNo = templateNo;
    }

    public string DateBegin { get; set; }
    public string DateEnd { get; set; }
    public string? ProductCode { get; set; }
    public string? TemplateNo { get; set; }
    public string CompanyCode { get; set; }
}
