/*
 * Thin wrappers over System.IO. Each returns a completed task after doing its work synchronously,
 * except WriteAllBytesAsync, which passes through the framework's asynchronous write.
 */
using valdaRia.Core.Domain.Interfaces;

namespace valdaRia.Core.Domain.Services
{
    /// <summary>
    /// Files on the local file system.
    /// </summary>
    public class FileService : IFileService
    {
        /// <summary>
        /// True when either a file or a directory exists at the path.
        /// </summary>
        public Task<bool> ExistsAsync(string path) => Task.FromResult(File.Exists(path) || Directory.Exists(path));

        public Task CreateDirectoryAsync(string path)
        {
            // Also creates any missing parent folders, and does nothing when the directory already
            // exists.
            Directory.CreateDirectory(path);
            return Task.CompletedTask;
        }

        public Task CopyAsync(string sourceFile, string destinationFile, bool overWrite = false, bool deleteSource = false)
        {
            // deleteSource turns the copy into a move; overWrite applies in both cases.
            if (deleteSource)
            {
                File.Move(sourceFile, destinationFile, overWrite);
            }
            else
            {
                File.Copy(sourceFile, destinationFile, overWrite);
            }
            return Task.CompletedTask;
        }

        public Task WriteAllBytesAsync(string path, byte[] bytes) => File.WriteAllBytesAsync(path, bytes);
    }
}
