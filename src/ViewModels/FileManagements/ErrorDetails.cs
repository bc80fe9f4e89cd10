/*
 * Error block used inside FileManagerResponse: an error code, a message and a FileExists list of
 * strings.
 */
using System.Collections.Generic;

namespace valdaRia.Delivery.Domain.ViewModels.FileManagements
{
    public class ErrorDetails
    {
        public ErrorDetails()
        {
            
        }

        public string Code { get; set; }

        public string Message { get; set; }

        public IEnumerable<string> FileExists { get; set; }
    }
}
