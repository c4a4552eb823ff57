using CustomerApp.Common.Models.CustomerVerification;

namespace CustomerApp.Common.Models.InstantAccess
{
    /// <summary>
    /// The cache members are getter-only and unset, so SaveToCache is always false and CacheKey is
    /// null.
    /// </summary>
    public class PhotoVerificationRequest : ICacheableApiRequest
    {
        /// <summary>
        /// Sent along with the photos being verified.
        /// </summary>
        public string Token { get; set; }

        public PhotoVerification PhotoVerification { get; set; }

        /// <summary>
        /// Gets or sets the cache duration.
        /// </summary>
        public int CacheDuration { get; set; }

        /// <summary>
        /// Gets the cache key.
        /// </summary>
        public string CacheKey { get; }

        /// <summary>
        /// Gets or sets the force.
        /// </summary>
        public bool Force { get; set; }

        /// <summary>
        /// Gets the invalidate cache flag.
        /// </summary>
        public bool InvalidateCache { get; }

        /// <summary>
        /// Gets the save to cache flag.
        /// </summary>
        public bool SaveToCache { get; }
    }
}
