/*
 * Base for cacheable image requests; SaveToCache stays false unless a subclass overrides CacheKey
 * with a non-empty value and leaves InvalidateCache false.
 */
using System;

namespace CustomerApp.Common.Models
{
    public class ImageRequest : ICacheableApiRequest
    {
        public virtual string CacheKey => "";

        public virtual bool InvalidateCache => false;

        public int CacheDuration { get; set; } = 180;

        public bool Force { get; set; }

        public bool SaveToCache => !String.IsNullOrEmpty(CacheKey) && !InvalidateCache;
    }
}
