namespace CustomerApp.Common.Models.InstantAccess
{
    /// <summary>
    /// CacheKey is always null and SaveToCache is always false, so unlock calls are never served
    /// from cache.
    /// </summary>
    public class InstantAccessUnlockRequest : ICacheableApiRequest
    {
        /// <summary>
        /// Gets or sets the value of the instant access token.
        /// </summary>
        public string Token { get; set; }

        /// <summary>
        /// Gets or sets the value of the showing key.
        /// </summary>
        public string ShowingKey { get; set; }

        public int CacheDuration { get; set; }

        /// <summary>
        /// Gets the cache key for instant access unlock requests.
        /// </summary>
        public string CacheKey => null;

        public bool Force { get; set; }

        public bool InvalidateCache { get; }

        public bool SaveToCache { get; }
    }
}
