namespace valdaRia.Core.Domain.ViewModels
{
    /// <summary>
    /// A document's custom header values, by name.
    /// </summary>
    public class HCustom : Dictionary<string, string>
    {
    }
}
