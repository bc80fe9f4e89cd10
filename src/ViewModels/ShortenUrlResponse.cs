/*
 * Shortened URL result: the short link, the long link and the title.
 */
namespace valdaRia.Delivery.Domain.ViewModels;

public class ShortenUrlResponse
{
    public string? ShortUrl { get; set; }
    public string? LongUrl { get; set; }
    public string? Title { get; set; }
}
