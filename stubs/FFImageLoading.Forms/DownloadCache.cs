// Stand-in for the image loading package's download cache: downloads image bytes over HTTP and
// keeps them by address.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using FFImageLoading.Config;
using FFImageLoading.Exceptions;
using FFImageLoading.Work;

namespace FFImageLoading.Cache
{
    /// <summary>
    /// Downloads image bytes and keeps them, by address, for later loads of the same image.
    /// </summary>
    public class DownloadCache
    {
        private readonly ConcurrentDictionary<string, byte[]> _downloaded = new ConcurrentDictionary<string, byte[]>(StringComparer.Ordinal);

        public DownloadCache(Configuration configuration)
        {
            Configuration = configuration ?? throw new ArgumentNullException(nameof(configuration));
        }

        protected Configuration Configuration { get; }

        /// <summary>
        /// Returns the bytes for <paramref name="url"/> from the cache, or downloads them (with the
        /// HTTP client of <paramref name="configuration"/>) and keeps them unless the load's cache
        /// type is None or Memory. Null when the download gave nothing.
        /// </summary>
        public virtual async Task<CacheStream> DownloadAndCacheIfNeededAsync(string url, TaskParameter parameters,
            Configuration configuration, CancellationToken token)
        {
            if (string.IsNullOrEmpty(url))
            {
                throw new ArgumentNullException(nameof(url));
            }
            var cacheType = parameters?.CacheType;
            var useCache = cacheType != CacheType.None && cacheType != CacheType.Memory;
            if (useCache && _downloaded.TryGetValue(url, out var cached))
            {
                return new CacheStream(new MemoryStream(cached, false), true, null);
            }

            var settings = configuration ?? Configuration;
            var bytes = await DownloadAsync(url, token, settings.HttpClient, parameters, new DownloadInformation(url)).ConfigureAwait(false);
            if (bytes == null)
            {
                return null;
            }
            if (useCache)
            {
                _downloaded[url] = bytes;
            }
            return new CacheStream(new MemoryStream(bytes, false), false, null);
        }

        /// <summary>
        /// Downloads <paramref name="url"/>. Throws <see cref="DownloadHeadersTimeoutException"/>
        /// when the headers do not come within the configured time,
        /// <see cref="DownloadHttpStatusCodeException"/> on a non-success status, and
        /// OperationCanceledException when <paramref name="token"/> is cancelled or the body does
        /// not come in time.
        /// </summary>
        protected virtual async Task<byte[]> DownloadAsync(string url, CancellationToken token,
            HttpClient client, TaskParameter parameters, DownloadInformation downloadInformation)
        {
            HttpResponseMessage response;
            using (var headersTimeout = CancellationTokenSource.CreateLinkedTokenSource(token))
            {
                headersTimeout.CancelAfter(TimeSpan.FromSeconds(Configuration.HttpHeadersTimeout));
                try
                {
                    response = await client.GetAsync(url, HttpCompletionOption.ResponseHeadersRead, headersTimeout.Token).ConfigureAwait(false);
                }
                catch (OperationCanceledException) when (!token.IsCancellationRequested)
                {
                    throw new DownloadHeadersTimeoutException();
                }
            }

            using (response)
            using (var readTimeout = CancellationTokenSource.CreateLinkedTokenSource(token))
            {
                if (!response.IsSuccessStatusCode)
                {
                    throw new DownloadHttpStatusCodeException(response.StatusCode);
                }
                readTimeout.CancelAfter(TimeSpan.FromSeconds(Configuration.HttpReadTimeout));
                return await response.Content.ReadAsByteArrayAsync(readTimeout.Token).ConfigureAwait(false);
            }
        }
    }
}
