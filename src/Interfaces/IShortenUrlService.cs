/*
 * Declares shortening a URL into a string; the title may be null.
 */
using System.Threading.Tasks;

namespace valdaRia.Delivery.Domain.Interfaces;

public interface IShortenUrlService
{
    Task<string> GenerateShortenUrl(string url, string? title);
}
