/*
 * Attaches the DocOne file to the task command. The handler passes this file to the service's file
 * insertion, and only this class or its subclasses can set it.
 */
using valdaRia.Delivery.Domain.Models.TOne;
using valdaRia.Delivery.Domain.Validations.DocOne;
using valdaRia.Domain.Core.Commands;

namespace valdaRia.Delivery.Domain.Commands.DocOne
{
    public partial class ProcessTaskDocOneCommand : Command
    {
        public ProcessTaskDocOneCommand(string eTaxNo, DocOneFile docOneFile) : this(eTaxNo)
        {
            DocOneFile = docOneFile;
        }
        public DocOneFile DocOneFile { get; protected set; }
    }
}
