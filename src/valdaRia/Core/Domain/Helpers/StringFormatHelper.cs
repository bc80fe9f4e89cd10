using System.Text.RegularExpressions;
using valdaRia.Domain.Core.Models;

namespace valdaRia.Core.Domain.Helpers
{
    public static class StringFormatHelper
    {
        /// <summary>
        /// Fills each {{Field}} of the format with the document's value: {{Name}} is the name of its
        /// PDF without the extension, any other field a JobTaskDetail property; a field it lacks stays
        /// as written. The prefix and suffix go around the result; removeInvalidChars drops the
        /// characters a file name cannot hold.
        /// </summary>
        public static string FormatFileName(string format, JobTaskDetail jobTaskDetail, string prefix = null, string suffix = null, bool removeInvalidChars = false)
        {
            var name = prefix + Regex.Replace(format, @"\{\{(\w+)\}\}", match =>
            {
                if (match.Groups[1].Value == "Name")
                {
                    return Path.GetFileNameWithoutExtension(jobTaskDetail.Pdfpath);
                }

                var property = typeof(JobTaskDetail).GetProperty(match.Groups[1].Value);
                return property == null ? match.Value : Convert.ToString(property.GetValue(jobTaskDetail));
            }) + suffix;

            return removeInvalidChars ? string.Concat(name.Where(c => !Path.GetInvalidFileNameChars().Contains(c))) : name;
        }
    }
}
