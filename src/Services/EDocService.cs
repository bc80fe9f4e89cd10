/*
 * Serves the eDoc task calls of the delivery handlers. Creating a task and raising its quantity go
 * out as commands through IMediatorHandler, task reads go to IETaxGoToneService, and document
 * names are read from the Documents table by key.
 */
using valdaRia.Delivery.Domain.Commands.EDocs;
using valdaRia.Delivery.Domain.Interfaces;
using valdaRia.Delivery.Domain.Models.Constants;
using valdaRia.Delivery.Domain.ViewModels;
using valdaRia.Domain.Core.Bus;
using valdaRia.Domain.Core.Interfaces;
using valdaRia.Domain.Core.Models;

namespace valdaRia.Delivery.Domain.Services;

/// <summary>
/// eDoc tasks through the eDoc commands, and the document names of the document types.
/// </summary>
public class EDocService(IMediatorHandler bus, IETaxGoToneService valdaRiaToneService, ValdaRiaDbContext db) : IEDocService
{
    public Task<bool> CreateTaskByCustomerProductCycle(string customerCode, string productCode, string templateNo, DateTime cycle, DeliveryType type) =>
        bus.SendCommand(new CreateEDocTaskCommand(customerCode, productCode, templateNo, cycle, type));

    public async Task<EDocTaskViewModel> GetTaskByCustomerProductCycle(string customerCode, string productCode, string templateNo, DateTime cycle, DeliveryType type)
    {
        var task = await valdaRiaToneService.GetTaskByCustomerProductCycle(customerCode, productCode, templateNo, cycle, type);
        // Only JobOrderNo is carried over into the view model; the result is null when no task
        // matches.
        return task == null ? null : new EDocTaskViewModel { JobOrderNo = task.JobOrderNo };
    }

    public Task<bool> UpdateTaskQty(string jobOrderNo, int incrementalQty, string type) =>
        bus.SendCommand(new UpdateEDocTaskQtyCommand(jobOrderNo, incrementalQty, type));

    /// <summary>
    /// Find looks the key up among tracked entities first and only then queries the database; the
    /// name is null when the type has no row.
    /// </summary>
    public string GetDocumentName(string documentType) => db.Documents.Find(documentType)?.DocumentNameTh;

    public string GetDocumentNameEN(string documentType) => db.Documents.Find(documentType)?.DocumentNameEn;

    public async Task<bool> IsMatchTaskTypeId(string jobOrderNo, DeliveryType type)
    {
        var task = await valdaRiaToneService.EDocTaskGetByJobOrderNo(jobOrderNo);
        // Any type with the Email flag expects the email task type id, and any other type expects
        // the SMS one. A missing task gives false.
        return task?.TaskTypeId == (type.HasFlag(DeliveryType.Email) ? DeliveryConstants.TaskTypeEmailId : DeliveryConstants.TaskTypeSmsId);
    }

    public Task<int> RequestResend(string eTaxNo, string documentNo, EDocResendRequestViewModel model, ISystemUser systemUser) => throw new NotSupportedException();
}
