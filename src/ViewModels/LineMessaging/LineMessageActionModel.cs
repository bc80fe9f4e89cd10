/*
 * Action attached to a LINE message element, serialized by Newtonsoft.Json as type, label and uri.
 */
using Newtonsoft.Json;
using System;

namespace valdaRia.Delivery.Domain.ViewModels.LineMessaging;

public class LineMessageActionModel
{
    [JsonProperty("type")]
    public string Type { get; set; }

    [JsonProperty("label")]
    public string Label { get; set; }

    [JsonProperty("uri")]
    public Uri Uri { get; set; }
}
