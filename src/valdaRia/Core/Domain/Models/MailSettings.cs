namespace valdaRia.Core.Domain.Models
{
    /// <summary>
    /// The "Mail" section: an SMTP host and port, or a pickup directory that receives each mail as
    /// an .eml file.
    /// </summary>
    public class MailSettings
    {
        public string Host { get; set; }
        public int Port { get; set; } = 25;
        public bool EnableSsl { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string From { get; set; }
        public string PickupDirectory { get; set; }
    }
}
