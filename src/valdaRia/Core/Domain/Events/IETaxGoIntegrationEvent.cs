/*
 * Declares an empty marker interface with no members.
 */
namespace valdaRia.Core.Domain.Events
{
    public interface IETaxGoIntegrationEvent
    {
    }
}
