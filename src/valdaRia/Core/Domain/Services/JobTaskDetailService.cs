using valdaRia.Core.Domain.Interfaces;
using valdaRia.Core.Domain.Models.Enums;

namespace valdaRia.Core.Domain.Services
{
    public class JobTaskDetailService(IJobTaskDetailRepository jobTaskDetailRepository) : IJobTaskDetailService
    {
        public Task<bool> SendDocumentToBuyer(string eTaxNo, string documentNo, string language, CancellationToken cancellationToken = default)
        {
            throw new NotImplementedException();
        }

        public async Task UpdateRDStatusAsync(string eTaxNo, string documentNo, TransferRdStatus status)
        {
            var detail = await jobTaskDetailRepository.GetByKey(eTaxNo, documentNo);
            if (detail != null)
            {
                detail.RdstatusId = (int)status;
                await jobTaskDetailRepository.SaveChangesAsync();
            }
        }
    }
}
