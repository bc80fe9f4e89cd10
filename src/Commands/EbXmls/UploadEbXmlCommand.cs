/*
 * Names an e-tax number and document to upload, with flags asking for registration and certificate
 * checks. It can be built empty, from its integration event or from explicit values.
 */
using valdaRia.Delivery.Domain.IntegrationEvents;
using valdaRia.Delivery.Domain.Validations.EDocs;
using valdaRia.Domain.Core.Commands;

namespace valdaRia.Delivery.Domain.Commands.EbXmls
{
    public class UploadEbXmlCommand : Command
    {
        public string ETaxNo { get; set; }
        public string DocumentNo { get; set; }
        public bool CheckRegistration { get; set; }
        public bool CheckCertificate { get; set; }
        /// <summary>
        /// With this constructor both check flags start false and every value must be set through
        /// the properties.
        /// </summary>
        public UploadEbXmlCommand()
        {
            
        }
        public UploadEbXmlCommand(UploadEbXmlIntegrationEvent @event)
        {
            ETaxNo = @event.ETaxNo;
            DocumentNo = @event.DocumentNo;
            CheckRegistration = @event.CheckRegistration;
            CheckCertificate = @event.CheckCertificate;
        }

        /// <summary>
        /// Here both checks default to true, so new UploadEbXmlCommand("E1", "D1") asks for both
        /// checks, unlike the parameterless constructor.
        /// </summary>
        public UploadEbXmlCommand(string eTaxNo, string documentNo, bool checkRegistration = true, bool checkCertificate = true)
        {
            ETaxNo = eTaxNo;
            DocumentNo = documentNo;
            CheckRegistration = checkRegistration;
            CheckCertificate = checkCertificate;
        }

        public override bool IsValid()
        {
            ValidationResult = new UploadEbXmlValidation().Validate(this);
            return ValidationResult.IsValid;
        }

    }
}
