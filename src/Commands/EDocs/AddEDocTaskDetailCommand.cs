/*
 * Carries a job order's template id, delivery type and list of task detail rows, plus an optional
 * reference document number and company code. It validates itself with rules chosen by its
 * delivery type.
 */
using valdaRia.Delivery.Domain.Models.Constants;
using valdaRia.Delivery.Domain.Validations.EDocs;
using valdaRia.Delivery.Domain.ViewModels;
using valdaRia.Domain.Core.Commands;
using System;
using System.Collections.Generic;

namespace valdaRia.Delivery.Domain.Commands.EDocs
{
    public class AddEDocTaskDetailCommand : Command
    {

        /// <summary>
        /// The reference document number and company code are optional and stay null when omitted.
        /// </summary>
        public AddEDocTaskDetailCommand(string jobOrderNo, int templateId, DeliveryType type, List<EDocTaskDetailViewModel> details, string refDocumentNo = null, string companyCode = null)
        {
            JobOrderNo = jobOrderNo;
            TemplateId = templateId;
            Type = type;
            Details = details;
            CompanyCode = companyCode;
            RefDocumentNo = refDocumentNo;
        }
        public string CompanyCode { get; set; }
        public string JobOrderNo { get; set; }
        public int TemplateId { get; set; }
        public DeliveryType Type { get; set; }
        public List<EDocTaskDetailViewModel> Details { get; set; }
        public string RefDocumentNo { get; set; }

        public override bool IsValid()
        {
            // A new validator is built for each call with the current Type, so the rules follow
            // the delivery type set at that moment. Each call replaces the previous
            // ValidationResult.
            ValidationResult = new AddEDocTaskDetailValidation(Type).Validate(this);
            return ValidationResult.IsValid;
        }
    }
}
