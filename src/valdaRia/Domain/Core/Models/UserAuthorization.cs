namespace valdaRia.Domain.Core.Models
{
    public class UserAuthorization
    {
        public int Id { get; set; }
        public string UserId { get; set; }
        public string ProductCode { get; set; }
        public string SectionName { get; set; }
        public bool IsActive { get; set; }
        public DateTime DateCreated { get; set; }
        public string CreatedBy { get; set; }
    }
}
