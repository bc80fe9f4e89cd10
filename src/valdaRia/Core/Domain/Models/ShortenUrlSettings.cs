namespace valdaRia.Core.Domain.Models
{
    public class ShortenUrlSettings
    {
        /// <summary>
        /// Base of the short links; a short code is appended to it.
        /// </summary>
        public string ShortenUrlEndpoint { get; set; }

        public string ApiKey { get; set; }
    }
}
