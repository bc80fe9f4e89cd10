using System.Threading.Tasks;

namespace valdaRia.Delivery.Domain.Interfaces;

public interface ISmsService
{
    /// <summary>
    /// When isValidate is true, the number or message is presumably validated before sending. The
    /// conversation id links the message to the job.
    /// </summary>
    Task<bool> SendMessage(bool isValidate, string jobOrderNo, string documentNo, string conversationId, string telephoneNumber, string senderName, string message);

    /// <summary>
    /// Refreshes stored SMS results and returns a count.
    /// </summary>
    Task<int> UpdateSmsResult();
}
