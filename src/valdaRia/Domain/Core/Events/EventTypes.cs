/*
 * Kinds of stored event; Error (1) and ERROR (3) are separate values.
 */
namespace valdaRia.Domain.Core.Events
{
    public enum EventTypes
    {
        Info,
        Error,
        ClientError,
        ERROR
    }
}
