/*
 * Integer height and width for an image in the file manager.
 */
namespace valdaRia.Delivery.Domain.ViewModels.FileManagements
{
    public class ImageSize
    {
        public ImageSize()
        {
            
        }

        public int Height { get; set; }

        public int Width { get; set; }
    }
}
