/*
 * Per-company feature flags; for example, 5 turns on CustomOption and SolraBexUpStream together.
 */
namespace valdaRia.Domain.Core.Enums
{
    [Flags]
    public enum EnabledFeatures
    {
        None = 0,
        CustomOption = 1,
        SendAllToPrint = 2,
        SolraBexUpStream = 4
    }
}
