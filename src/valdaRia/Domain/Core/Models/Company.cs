/*
 * A tenant company: its code and name, storage folder, PDF naming format, subdomain and hash key,
 * feature flags, and optional external SFTP connection details. BasePath is relative to
 * AppSettings.StorageRoot.
 */
using valdaRia.Domain.Core.Enums;

namespace valdaRia.Domain.Core.Models
{
    public class Company
    {
        public string CompanyCode { get; set; }
        public string CompanyName { get; set; }
        public string BasePath { get; set; }
        public string PdfNameFormat { get; set; }
        public string SubDomain { get; set; }
        public string HashKey { get; set; }
        /// <summary>
        /// Bit flags, so several features can be on at once; for example, CustomOption |
        /// SendAllToPrint is 3.
        /// </summary>
        public EnabledFeatures EnabledFeatures { get; set; }
        public string ExternalSftphost { get; set; }
        public int? ExternalSftpport { get; set; }
        public string ExternalSftpusername { get; set; }
        public string ExternalSftppassword { get; set; }
    }
}
