using System.Threading.Tasks;

namespace valdaRia.Delivery.Domain.Interfaces;

public interface ISmsService
{
    /// <summary>
    /// When isValidTelNo is false the message is not sent and the attempt is stored as a failed SMS
    /// report. The conversation id links the message to the job.
    /// </summary>
    Task<bool> SendMessage(bool isValidTelNo, string jobOrderNo, string documentNo, string conversationId, string telephoneNumber, string senderName, string message);

    /// <summary>
    /// Refreshes stored SMS results and returns a count.
    /// </summary>
    Task<int> UpdateSmsResult();
}
