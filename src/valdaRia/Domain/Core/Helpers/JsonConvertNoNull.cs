/*
 * Serializes with Newtonsoft.Json and leaves out members whose value is null; for example, A=1 and
 * B=null give {"A":1}.
 */
using Newtonsoft.Json;

namespace valdaRia.Domain.Core.Helpers
{
    /// <summary>
    /// JSON without the null members.
    /// </summary>
    public static class JsonConvertNoNull
    {
        public static string SerializeObject(object value)
        {
            return JsonConvert.SerializeObject(value, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
        }
    }
}
