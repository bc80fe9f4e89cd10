/*
 * Content node of a LINE message, serialized by Newtonsoft.Json. One class holds the text and
 * styling fields, an optional action and nested children. Nodes form a tree through Contents, Body
 * and Footer, and a node sets only the fields it uses.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace valdaRia.Delivery.Domain.ViewModels.LineMessaging
{
    public class LineMessageContentModel
    {
        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("text")]
        public string Text { get; set; }

        [JsonProperty("weight")]
        public string Weight { get; set; }

        /// <summary>
        /// This list refers back to the same class, so content nodes can nest to any depth.
        /// </summary>
        [JsonProperty("contents")]
        public List<LineMessageContentModel> Contents { get; set; }

        [JsonProperty("color")]
        public string Color { get; set; }

        [JsonProperty("size")]
        public string Size { get; set; }

        /// <summary>
        /// Nullable, so an unset wrap stays distinct from false.
        /// </summary>
        [JsonProperty("wrap")]
        public bool? Wrap { get; set; }

        [JsonProperty("action")]
        public LineMessageActionModel Action { get; set; }

        [JsonProperty("style")]
        public string Style { get; set; }

        [JsonProperty("body")]
        public LineMessageBodyModel Body { get; set; }

        [JsonProperty("footer")]
        public LineMessageFooterModel Footer { get; set; }
    }
}
