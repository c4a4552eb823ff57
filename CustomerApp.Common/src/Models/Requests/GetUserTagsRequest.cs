/*
 * A cacheable request for saved tags under the fixed key CustomerSavedTags. InvalidateCache is
 * always false and the key is non-empty, so SaveToCache is always true.
 */
namespace CustomerApp.Common.Models.Requests
{
    public class GetUserTagsRequest : ICacheableApiRequest
    {
        public string CacheKey => "CustomerSavedTags";
        public int CacheDuration { get; set; } = 1;
        public bool Force { get; set; }
        public bool InvalidateCache => false;
        public bool SaveToCache => !string.IsNullOrEmpty(CacheKey) && !InvalidateCache;
    }
}
