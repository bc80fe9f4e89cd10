/*
 * Pairs a user's info with that user's permission model.
 */
namespace valdaRia.Delivery.Domain.ViewModels.GofiveCore
{
    public class UserViewModel
    {
        public UserInfoViewModel userInfo { get; set; }

        public PermissionModel permissions { get; set; }
    }    
}
