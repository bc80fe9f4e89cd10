using System.Xml.Linq;
using valdaRia.Core.Domain.Interfaces;

namespace valdaRia.Core.Domain.Services
{
    /// <summary>
    /// The documents' XML files. HandleRegenerateXmlAsync is a plain stand-in for the signing XML
    /// generator: it writes the document's data as unsigned XML at its Xmlpath and counts it.
    /// </summary>
    public class JobTaskService(IJobTaskDetailRepository jobTaskDetailRepository) : IJobTaskService
    {
        public async Task<Stream> GetTaskDetailXmlFileAsync(string eTaxNo, string documentNo, string companyCode)
        {
            var detail = await jobTaskDetailRepository.GetByKey(eTaxNo, documentNo);
            return File.Exists(detail?.Xmlpath) ? File.OpenRead(detail.Xmlpath) : null;
        }

        public async Task HandleRegenerateXmlAsync(string eTaxNo, string documentNo)
        {
            var detail = await jobTaskDetailRepository.GetByKey(eTaxNo, documentNo);
            Directory.CreateDirectory(Path.GetDirectoryName(detail.Xmlpath));
            new XElement("Document",
                new XElement("DocumentType", detail.DocumentType),
                new XElement("DocumentNo", detail.DocumentNo),
                new XElement("DateDocument", detail.DateDocument.ToString("yyyy-MM-dd")),
                new XElement("SellerTaxNo", detail.SellerTaxNo),
                new XElement("BuyerTaxNo", detail.BuyerTaxNo),
                new XElement("BuyerName", detail.BuyerName)).Save(detail.Xmlpath);
            detail.RegenerateCount = (detail.RegenerateCount ?? 0) + 1;
            await jobTaskDetailRepository.SaveChangesAsync();
        }
    }
}
