/*
 * A bus message that supplies every argument the timeline handler passes to
 * InsertTimelineFromSystemAsync. Data and Description default to null when not given, and the
 * other six values are required by the constructor.
 */
using valdaRia.Core.Domain.Models.Enums;
using EventBus.Events;

namespace valdaRia.Delivery.Domain.IntegrationEvents;

public class ProcessTaskTimelineHistoryEvent : IntegrationEvent
{
    public ProcessTaskTimelineHistoryEvent(string eTaxNo, string documentNo, string docType, string companyCode, EventHistoryType historyType, UserHistoryType userType, string? data = null, string? description = null)
    {
        ETaxNo = eTaxNo;
        DocumentNo = documentNo;
        DocType = docType;
        CompanyCode = companyCode;
        HistoryType = historyType;
        UserType = userType;
        Data = data;
        Description = description;
    }

    public string ETaxNo { get; set; }
    public string DocumentNo { get; set; }
    public string DocType { get; set; }
    public string CompanyCode { get; set; }
    public EventHistoryType HistoryType { get; set; }
    public UserHistoryType UserType { get; set; }
    public string? Data { get; set; }
    public string? Description { get; set; }
}
