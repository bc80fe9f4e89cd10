/*
 * Who caused a timeline entry; the one shown is the system.
 */
namespace valdaRia.Core.Domain.Models.Enums
{
    public enum UserHistoryType
    {
        System = 1
    }
}
