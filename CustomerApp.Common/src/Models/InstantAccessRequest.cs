/*
 * Only DispositionId, as a string, reaches the JSON body. Force, which starts true, and the
 * ICacheableApiRequest caching members are marked JsonIgnore and stay out of it.
 */
using Newtonsoft.Json;

namespace CustomerApp.Common.Models
{
    public class InstantAccessRequest : ICacheableApiRequest
    {
        [JsonProperty("dispositionId")]
        public string DispositionId { get; set; }

        [JsonIgnore]
        public bool Force { get; set; } = true;

        [JsonIgnore]
        public int CacheDuration { get; set; }

        [JsonIgnore]
        public string CacheKey { get; }

        [JsonIgnore]
        public bool InvalidateCache { get; }

        [JsonIgnore]
        public bool SaveToCache { get; }
    }
}
