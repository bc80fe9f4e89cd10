/*
 * Document status ids; DeliveryService requires status 1, a successful template mapping.
 */
namespace valdaRia.Core.Domain.Models.Enums
{
    public enum DocumentStatuses
    {
        MappingTemplateSuccessfully = 1
    }
}
