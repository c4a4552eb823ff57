/*
 * A cacheable request stored under the key OfferRequests with a default duration of 15.
 * InvalidateCache is fixed at false, so SaveToCache is always true.
 */
namespace CustomerApp.Common.Models.Requests
{
    public class LoadAllRequestsRequest : ICacheableApiRequest
    {
        public string CacheKey => "OfferRequests";
        public int CacheDuration { get; set; } = 15;
        public bool Force { get; set; }
        public bool InvalidateCache => false;
        public bool SaveToCache => !string.IsNullOrEmpty(CacheKey) && !InvalidateCache;
    }
}
