/*
 * Declares asynchronous file operations, including the existence check run before a PDF is
 * registered.
 */
namespace valdaRia.Core.Domain.Interfaces
{
    public interface IFileService
    {
        Task<bool> ExistsAsync(string path);

        Task CreateDirectoryAsync(string path);

        Task CopyAsync(string sourceFile, string destinationFile, bool overWrite = false, bool deleteSource = false);

        Task WriteAllBytesAsync(string path, byte[] bytes);
    }
}
