namespace valdaRia.Core.Domain.Interfaces
{
    public interface ITransferRepository
    {
        /// <summary>
        /// The seller's profile code followed by a part unique to this transfer.
        /// </summary>
        string GenerateConversationId(string sellerTaxNo);
    }
}
