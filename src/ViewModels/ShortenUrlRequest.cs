/*
 * Request to shorten a URL, with an optional title.
 */
namespace valdaRia.Delivery.Domain.ViewModels;

public class ShortenUrlRequest
{
    public string? Url { get; set; }
    public string? Title { get; set; }
}
