/*
 * Role description with an integer roleId, a separate string id, names in two languages, a
 * description and a level string.
 */
namespace valdaRia.Delivery.Domain.ViewModels.GofiveCore
{
    public class RoleViewModel
    {
        public int roleId { get; set; }

        public string? name { get; set; }

        public string? name_EN { get; set; }

        public string? description { get; set; }

        public string? id { get; set; }

        public string? Level { get; set; }
    }
}
