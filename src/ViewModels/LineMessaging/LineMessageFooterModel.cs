/*
 * Footer block of a LINE message container, shaped like the body block: a type, a layout and child
 * content nodes.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace valdaRia.Delivery.Domain.ViewModels.LineMessaging;

public class LineMessageFooterModel
{
    [JsonProperty("type")]
    public string Type { get; set; }

    [JsonProperty("layout")]
    public string Layout { get; set; }

    [JsonProperty("contents")]
    public List<LineMessageContentModel> Contents { get; set; }
}
