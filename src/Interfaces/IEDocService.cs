/*
 * Declares e-document task operations. Tasks are keyed by customer, product, template number,
 * cycle date and delivery type. The service creates or fetches such a task, changes a job's
 * quantity by an increment, requests a resend, checks whether a job matches a delivery type, and
 * maps document types to names, with a separate English variant.
 */
using valdaRia.Delivery.Domain.Models.Constants;
using valdaRia.Delivery.Domain.Models.TOne;
using valdaRia.Delivery.Domain.ViewModels;
using valdaRia.Domain.Core.Interfaces;
using System;
using System.Threading.Tasks;

namespace valdaRia.Delivery.Domain.Interfaces;

public interface IEDocService
{
    Task<bool> CreateTaskByCustomerProductCycle(string customerCode, string productCode, string templateNo, DateTime cycle, DeliveryType type);

    Task<EDocTaskViewModel> GetTaskByCustomerProductCycle(string customerCode, string productCode, string templateNo, DateTime cycle, DeliveryType type);

    /// <summary>
    /// incrementalQty is a change applied to the job's quantity, not a new total.
    /// </summary>
    Task<bool> UpdateTaskQty(string jobOrderNo, int incrementalQty, string type);

    Task<int> RequestResend(string eTaxNo, string documentNo, EDocResendRequestViewModel model, ISystemUser systemUser);

    string GetDocumentName(string documentType);
    string GetDocumentNameEN(string documentType);

    Task<bool> IsMatchTaskTypeId(string jobOrderNo, DeliveryType type);
}
