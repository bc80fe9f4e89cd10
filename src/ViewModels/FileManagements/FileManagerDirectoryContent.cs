/*
 * An empty type, taken only as a parameter by DocOneService's file-manager members, all of which
 * throw.
 */
namespace valdaRia.Delivery.Domain.ViewModels.FileManagements
{
    public class FileManagerDirectoryContent
    {
    }
}
