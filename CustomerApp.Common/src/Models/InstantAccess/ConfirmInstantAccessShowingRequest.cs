using System;

namespace CustomerApp.Common.Models.InstantAccess
{
    /// <summary>
    /// CacheKey is always empty, so SaveToCache is always false and this request is never cached.
    /// </summary>
    public class ConfirmInstantAccessShowingRequest : ICacheableApiRequest
    {
        /// <summary>
        /// Gets or sets the showing key.
        /// </summary>
        public string ShowingKey { get; set; }

        /// <summary>
        /// Gets or sets the payload.
        /// </summary>
        public Payload[] Payloads { get; set; }

        public int CacheDuration { get; set; }

        /// <summary>
        /// Gets the cache key.
        /// </summary>
        public string CacheKey => String.Empty;

        public bool Force { get; set; }

        public bool InvalidateCache { get; }

        public bool SaveToCache => !string.IsNullOrEmpty(CacheKey) && !InvalidateCache;
    }
}
