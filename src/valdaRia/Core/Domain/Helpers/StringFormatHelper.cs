using valdaRia.Domain.Core.Models;

namespace valdaRia.Core.Domain.Helpers
{
    public static class StringFormatHelper
    {
        public static string FormatFileName(string format, JobTaskDetail jobTaskDetail, string prefix = null, string suffix = null, bool removeInvalidChars = false)
        {
            throw new NotImplementedException();
        }
    }
}
