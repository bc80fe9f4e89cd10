/*
 * Response shape for file-manager operations: a CWD directory entry, a Files list of directory
 * entries, an ErrorDetails block and a FileDetails block.
 */
using System.Collections.Generic;

namespace valdaRia.Delivery.Domain.ViewModels.FileManagements
{
    public class FileManagerResponse
    {
        public FileManagerResponse()
        {
            
        }

        public FileManagerDirectoryContent CWD { get; set; }

        public List<FileManagerDirectoryContent> Files { get; set; }

        public ErrorDetails Error { get; set; }

        public FileDetails Details { get; set; }
    }
}
