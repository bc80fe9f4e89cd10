namespace valdaRia.Core.Domain.Models
{
    /// <summary>
    /// The "AppSettings" section of appsettings.json.
    /// </summary>
    public class AppSettings
    {
        /// <summary>
        /// Root of the customers' document folders; a product or company BasePath is relative to it.
        /// </summary>
        public string StorageRoot { get; set; }

        public string EDocStorageRoot { get; set; }

        public string RdGatewayEndpoint { get; set; }

        /// <summary>
        /// The DocOne download page; {0} is the subdomain and {1} the account hash.
        /// </summary>
        public string ValdaRiaDocOneEndpoint { get; set; }

        public string LineMessagingEndpoint { get; set; }

        public ShortenUrlSettings GofiveShortenUrl { get; set; }

        public string CreatePath(params string[] paths)
        {
            return Path.Combine([StorageRoot ?? string.Empty, .. paths]);
        }

        public string CreateValdaRiaDocOneEndpoint(string subDomain, string accountHash)
        {
            return string.Format(ValdaRiaDocOneEndpoint, subDomain, accountHash);
        }
    }
}
