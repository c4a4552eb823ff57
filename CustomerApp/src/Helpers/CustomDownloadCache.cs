/*
 * Image download cache for FFImageLoading that turns download failures into null results instead
 * of exceptions. Timeouts, cancellations, HTTP status errors and request errors are dropped
 * silently. Any other exception is logged through an ILogger resolved from the FreshIOC container.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Concrete.Mobile.Logging.Abstractions;
using FFImageLoading;
using FFImageLoading.Cache;
using FFImageLoading.Config;
using FFImageLoading.Exceptions;
using FFImageLoading.Work;
using FreshMvvmExtended;

namespace CustomerApp.Helpers
{
    [ExcludeFromCodeCoverage]
    public class CustomDownloadCache : DownloadCache
    {
        /// <summary>
        /// Resolved when each instance is constructed, so ILogger must already be registered in
        /// FreshIOC.
        /// </summary>
        readonly ILogger _logger = FreshIOC.Container.Resolve<ILogger>();

        public CustomDownloadCache(Configuration configuration) : base(configuration) { }

        protected override async Task<byte[]> DownloadAsync(string url, CancellationToken token, 
            HttpClient client, TaskParameter parameters, DownloadInformation downloadInformation)
        {
            try
            {
                return await base.DownloadAsync(url, token, client, parameters, downloadInformation);
            }
            catch (DownloadHeadersTimeoutException) 
            {
                return null;
            }
            catch (TaskCanceledException)
            {                
                // TaskCanceledException derives from OperationCanceledException, so it must stay
                // in the earlier catch; the reverse order does not compile.
                return null;
            }
            catch (OperationCanceledException)
            {                
                return null;
            }
            catch (DownloadHttpStatusCodeException)
            {
                return null;
            }
            catch (HttpRequestException)
            {
                return null;
            }
            catch (Exception exc)
            {
                _logger.Error("CustomDownloadCache DownloadAsync", exc);
                return null;
            }
        }

        public override Task<CacheStream> DownloadAndCacheIfNeededAsync(string url, TaskParameter parameters, 
            Configuration configuration, CancellationToken token)
        {
            // Only exceptions thrown before the base method hands back its task are caught here; a
            // fault inside the returned task reaches whoever awaits it.
            try
            {
                return base.DownloadAndCacheIfNeededAsync(url, parameters, configuration, token);
            }
            catch (HttpRequestException)
            {
                // A null CacheStream is returned inside a completed task rather than as a null
                // task.
                return Task.FromResult<CacheStream>(null);
            }
            catch (Exception exc)
            {
                _logger.Error("CustomDownloadCache DownloadAndCacheIfNeededAsync", exc);
                return Task.FromResult<CacheStream>(null);
            }
        }
    }
}
