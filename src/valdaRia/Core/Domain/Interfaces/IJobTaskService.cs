namespace valdaRia.Core.Domain.Interfaces
{
    public interface IJobTaskService
    {
        /// <summary>
        /// The document's XML file, or null when it is absent.
        /// </summary>
        Task<Stream> GetTaskDetailXmlFileAsync(string eTaxNo, string documentNo, string companyCode);

        Task HandleRegenerateXmlAsync(string eTaxNo, string documentNo);
    }
}
