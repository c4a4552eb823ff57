/*
 * Describes open homes as a URL plus a list of start and end times. OpenHomeTimes starts as an
 * empty list, so it is null only if something assigns null.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace CustomerApp.Common.Models.Listings
{
    public class OpenHome
    {
        [JsonProperty("url")]
        public string Url { get; set; }

        [JsonProperty("openHomeTimes")]
        public IList<OpenHomeTime> OpenHomeTimes { get; set; } = new List<OpenHomeTime>();

    }

    /// <summary>
    /// Start and end times are non-nullable, so a missing value stays DateTime.MinValue.
    /// </summary>
    public class OpenHomeTime
    {
        [JsonProperty("startDateTime")]
        public DateTime StartDateTime { get; set; }

        [JsonProperty("endDateTime")]
        public DateTime EndDateTime { get; set; }
    }

}
