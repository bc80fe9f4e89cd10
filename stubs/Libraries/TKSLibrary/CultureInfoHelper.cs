// Stand-in for the in-house TKSLibrary: shared culture objects.
using System.Globalization;

namespace TKSLibrary;

/// <summary>The cultures the code formats with.</summary>
public static class CultureInfoHelper
{
    /// <summary>English (United States).</summary>
    public static readonly CultureInfo CultureInfoEN = new("en-US");

    /// <summary>Thai (Thailand).</summary>
    public static readonly CultureInfo CultureInfoTH = new("th-TH");
}
