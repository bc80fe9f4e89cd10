/*
 * User summary: an id, a company code, a full name, a picture URL and an integer access level.
 */
namespace valdaRia.Delivery.Domain.ViewModels
{
    public class UserDto
    {
        public string? UserId { get; set; }

        public string? CompanyCode { get; set; }

        public string? FullName { get; set; }

        public string? PictureUrl { get; set; }

        public int AccessLevel { get; set; }
    }
}
