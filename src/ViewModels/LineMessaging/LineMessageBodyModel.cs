/*
 * Body block of a LINE message container: a type, a layout and a list of child content nodes, all
 * serialized with lowercase JSON names.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace valdaRia.Delivery.Domain.ViewModels.LineMessaging;

public class LineMessageBodyModel
{
    [JsonProperty("type")]
    public string Type { get; set; }

    [JsonProperty("layout")]
    public string Layout { get; set; }

    [JsonProperty("contents")]
    public List<LineMessageContentModel> Contents { get; set; }
}
