namespace valdaRia.Domain.Core.Extensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// The text with every character a file name cannot hold replaced by '_'.
        /// </summary>
        public static string ToSafeFileName(this string value)
        {
            var invalid = Path.GetInvalidFileNameChars();
            return new string(value.Select(c => invalid.Contains(c) ? '_' : c).ToArray());
        }
    }
}
