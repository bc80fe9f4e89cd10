/*
 * One LINE message entry: its type, its alternative text and the root content node of its tree.
 */
using Newtonsoft.Json;
using System;

namespace valdaRia.Delivery.Domain.ViewModels.LineMessaging;

public class LineMessageModel
{
    [JsonProperty("type")]
    public string Type { get; set; }

    [JsonProperty("altText")]
    public string AltText { get; set; }

    [JsonProperty("contents")]
    public LineMessageContentModel Contents { get; set; }
}
