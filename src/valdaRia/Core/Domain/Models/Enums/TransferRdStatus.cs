/*
 * RD status ids that UpdateRDStatusAsync stores in JobTaskDetail.RdstatusId.
 */
namespace valdaRia.Core.Domain.Models.Enums
{
    public enum TransferRdStatus
    {
        Transferring = 1,
        ReGenerateXml = 2
    }
}
