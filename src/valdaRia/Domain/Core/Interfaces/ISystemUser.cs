/*
 * Marker interface that declares no members.
 */
namespace valdaRia.Domain.Core.Interfaces
{
    public interface ISystemUser
    {
    }
}
