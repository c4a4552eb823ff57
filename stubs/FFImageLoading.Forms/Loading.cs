// Stand-in for the image loading package's core types that a custom download cache uses:
// cache kinds, configuration, load parameters, download information, and download errors.
using System;
using System.IO;
using System.Net;
using System.Net.Http;

namespace FFImageLoading
{
    /// <summary>
    /// What a download was for.
    /// </summary>
    public class DownloadInformation
    {
        public DownloadInformation(string url)
        {
            Url = url;
        }

        public string Url { get; }
    }
}

namespace FFImageLoading.Cache
{
    /// <summary>
    /// Which caches keep an image: the decoded-image memory cache, the downloaded-bytes cache,
    /// both or neither.
    /// </summary>
    public enum CacheType
    {
        Memory,
        Disk,
        All,
        None
    }

    /// <summary>
    /// Downloaded image bytes, and whether they came from the cache.
    /// </summary>
    public class CacheStream
    {
        public CacheStream(Stream imageStream, bool retrievedFromDiskCache, string filePath)
        {
            ImageStream = imageStream;
            RetrievedFromDiskCache = retrievedFromDiskCache;
            FilePath = filePath;
        }

        public Stream ImageStream { get; }

        public bool RetrievedFromDiskCache { get; }

        public string FilePath { get; }
    }
}

namespace FFImageLoading.Config
{
    /// <summary>
    /// Loader settings: the HTTP client and its time limits.
    /// </summary>
    public class Configuration
    {
        private HttpClient _httpClient;

        public HttpClient HttpClient
        {
            get => _httpClient ?? (_httpClient = new HttpClient());
            set => _httpClient = value;
        }

        /// <summary>Seconds to wait for the response headers.</summary>
        public int HttpHeadersTimeout { get; set; } = 10;

        /// <summary>Seconds to wait for the response body.</summary>
        public int HttpReadTimeout { get; set; } = 30;
    }
}

namespace FFImageLoading.Work
{
    using FFImageLoading.Cache;

    /// <summary>
    /// A change applied to a loaded image, known by its key.
    /// </summary>
    public interface ITransformation
    {
        string Key { get; }
    }

    /// <summary>
    /// Options of one image load.
    /// </summary>
    public class TaskParameter
    {
        /// <summary>Which caches keep the image; null uses the default (all).</summary>
        public CacheType? CacheType { get; set; }
    }
}

namespace FFImageLoading.Exceptions
{
    /// <summary>
    /// The server did not send the response headers in time.
    /// </summary>
    public class DownloadHeadersTimeoutException : Exception
    {
        public DownloadHeadersTimeoutException()
            : base("Headers timeout")
        {
        }
    }

    /// <summary>
    /// The server answered with a status code other than success.
    /// </summary>
    public class DownloadHttpStatusCodeException : HttpRequestException
    {
        public DownloadHttpStatusCodeException(HttpStatusCode httpStatusCode)
            : base("Download failed with HTTP status " + (int)httpStatusCode)
        {
            HttpStatusCode = httpStatusCode;
        }

        public HttpStatusCode HttpStatusCode { get; }
    }
}
