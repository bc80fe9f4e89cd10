/*
 * Names of DocOne operations, grouped under a nested Method class. Each constant's value is the
 * same as its own name.
 */
namespace valdaRia.Delivery.Domain
{
    public static class DocOne
    {
        public static class Method
        {
            public const string GetPdfFile = "GetPdfFile";
            public const string GetFileInfoList = "GetFileInfoList";
            public const string SingleDownload = "SingleDownload";
            public const string MultipleDownload = "MultipleDownload";
        }
    }
}
