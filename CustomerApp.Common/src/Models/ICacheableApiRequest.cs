/*
 * CacheDuration and Force are settable, while CacheKey, InvalidateCache and SaveToCache are
 * read-only here.
 */
namespace CustomerApp.Common.Models
{
    public interface ICacheableApiRequest
    {
        int CacheDuration { get; set; }
        string CacheKey { get; }
        bool Force { get; set; }
        bool InvalidateCache { get; }
        bool SaveToCache { get; }
    }
}
