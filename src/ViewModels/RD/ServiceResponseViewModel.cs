/*
 * Generic service reply: a typed data payload, a status code and an HTTP status code.
 */
namespace valdaRia.Delivery.Domain.ViewModels.RD;

public class ServiceResponseViewModel<T>
{
    public T data { get; set; }

    public int statusCode { get; set; }

    public int httpStatusCode { get; set; }
}
