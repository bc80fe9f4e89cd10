/*
 * Boolean flags for copy, download, write, write-contents, read and upload rights on a
 * file-manager item, plus a message.
 */
namespace valdaRia.Delivery.Domain.ViewModels.FileManagements
{
    public class AccessPermission
    {
        public AccessPermission()
        {
            
        }

        public bool Copy { get; set; }

        public bool Download { get; set; }

        public bool Write { get; set; }

        public bool WriteContents { get; set; }

        public bool Read { get; set; }

        public bool Upload { get; set; }

        public string Message { get; set; }
    }
}
