/*
 * Kinds of document timeline entry; the one shown is a transfer to the RD gateway.
 */
namespace valdaRia.Core.Domain.Models.Enums
{
    public enum EventHistoryType
    {
        TransferToRdGateway = 1
    }
}
