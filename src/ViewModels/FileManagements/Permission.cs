/*
 * File-management permission, where the zero default is Allow.
 */
namespace valdaRia.Delivery.Domain.ViewModels.FileManagements;

#region FileManagement

public enum Permission
{
    Allow = 0,
    Deny = 1
}
#endregion
