/*
 * Carries a form to submit. Its cache key is null, and InvalidateCache and SaveToCache are
 * getter-only with no initializer, so both always read false whatever CacheDuration holds.
 */
namespace CustomerApp.Common.Models.Requests
{
    public class SubmitFormRequest : ICacheableApiRequest
    {
        public Form form { get; set; }
        public int CacheDuration { get; set; }

        public string CacheKey => null;
        public bool Force { get; set; }
        public bool InvalidateCache { get; }
        public bool SaveToCache { get; }
    }
}
