/*
 * Holds feedback on a showing: the access key, experience and cleanliness ratings, interest, and
 * comments. Each is read from and written to JSON under the camelCase name given in its
 * JsonProperty attribute.
 */
using CustomerApp.Common.Models.Enums;
using Newtonsoft.Json;

namespace CustomerApp.Common.Models.InstantAccess
{
    public class Feedback : ICacheableApiRequest
    {
        [JsonProperty("instantAccessKey")]
        public string InstantAccessKey { get; set; }
        [JsonProperty("experience")]
        public Ratings? Experience { get; set; }
        [JsonProperty("cleanliness")]
        public Ratings? Cleanliness { get; set; }
        [JsonProperty("interest")]
        public HomeInterests? Interest { get; set; }
        [JsonProperty("comments")]
        public string Comments { get; set; }

        public int CacheDuration { get; set; }

        /// <summary>
        /// CacheKey, InvalidateCache and SaveToCache are get-only auto-properties with no
        /// initializer, so they stay null, false and false.
        /// </summary>
        public string CacheKey { get; }

        public bool Force { get; set; }

        public bool InvalidateCache { get; }

        public bool SaveToCache { get; }
    }
}
