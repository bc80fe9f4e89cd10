/*
 * Common SMS service reply with a status code, detail text and a success flag. The generic
 * subclass adds a typed Result, restricted to reference types.
 */
namespace valdaRia.Delivery.Domain.Models.SmsMkt;

public abstract class SmsMktResponse
{
    public SmsMktStatusCode Code { get; set; }
    public string Detail { get; set; }
    public bool IsSuccess { get; set; }
}

public class SmsMktResponse<TResult> : SmsMktResponse where TResult : class
{
    public TResult Result { get; set; }
}
