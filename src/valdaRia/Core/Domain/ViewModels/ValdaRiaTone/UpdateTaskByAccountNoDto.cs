/*
 * Identifies a document by account number and document number, and carries a status id.
 */
namespace valdaRia.Core.Domain.ViewModels.ValdaRiaTone
{
    public class UpdateTaskByAccountNoDto
    {
        public string AccountNo { get; set; }
        public string DocumentNo { get; set; }
        public int StatusId { get; set; }
    }
}
