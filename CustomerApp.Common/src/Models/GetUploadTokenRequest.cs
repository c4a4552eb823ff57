/*
 * An image request with a blob URI and method whose null cache key keeps SaveToCache false.
 */
namespace CustomerApp.Common.Models
{
    public class GetUploadTokenRequest : ImageRequest
    {
        public override string CacheKey => null;

        public string BlobUri { get; set; }

        public string Method { get; set; }
    }
}
