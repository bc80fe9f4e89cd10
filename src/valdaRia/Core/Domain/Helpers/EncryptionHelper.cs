using valdaRia.Delivery.Domain.Extensions;

namespace valdaRia.Core.Domain.Helpers
{
    /// <summary>
    /// Decrypts the values stored encrypted on products and companies with the key the service
    /// is configured with (the AppSettings:EncryptionKey setting).
    /// </summary>
    public static class EncryptionHelper
    {
        public static string Key { get; set; }

        public static string Decrypt(string cipherText)
        {
            return CryptographyExtensions.DecryptString(cipherText, Key);
        }
    }
}
