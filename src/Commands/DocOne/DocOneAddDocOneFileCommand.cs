/*
 * An empty class with nothing beyond a parameterless constructor.
 */
namespace valdaRia.Delivery.Domain.Commands.DocOne
{
    public class DocOneAddDocOneFileCommand
    {
        public DocOneAddDocOneFileCommand()
        {
        }
    }
}
