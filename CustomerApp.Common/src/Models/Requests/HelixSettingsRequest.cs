/*
 * A cacheable request stored under the fixed key HelixSettings with a default duration of 15.
 * InvalidateCache is always false, so SaveToCache is always true.
 */
namespace CustomerApp.Common.Models.Requests
{
    public class HelixSettingsRequest : ICacheableApiRequest
    {
        public string CacheKey => "HelixSettings";
        public int CacheDuration { get; set; } = 15;
        public bool Force { get; set; }
        public bool InvalidateCache => false;
        public bool SaveToCache => !string.IsNullOrEmpty(CacheKey) && !InvalidateCache;
    }
}
