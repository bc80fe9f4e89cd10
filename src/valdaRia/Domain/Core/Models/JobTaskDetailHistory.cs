using valdaRia.Core.Domain.Models.Enums;

namespace valdaRia.Domain.Core.Models
{
    /// <summary>
    /// One entry of a document's timeline.
    /// </summary>
    public class JobTaskDetailHistory
    {
        public int Id { get; set; }
        public string EtaxNo { get; set; }
        public string DocumentNo { get; set; }
        public string DocumentType { get; set; }
        public string CompanyCode { get; set; }
        public EventHistoryType HistoryType { get; set; }
        public UserHistoryType UserType { get; set; }
        public string Data { get; set; }
        public string Description { get; set; }
        public string CreatedBy { get; set; }
        public DateTime DateCreated { get; set; }
    }
}
