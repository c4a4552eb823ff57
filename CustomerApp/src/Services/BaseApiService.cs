/*
 * Base for API services that run Refit calls through a retry policy and a MonkeyCache layer,
 * generic over the API interface they call. RunApiAsync first decides whether the cache can
 * answer. If not, it calls RemoteRequestAsync, which wraps the request task in a Polly retry, and
 * then ReturnUpdateCache writes or invalidates the entry according to the request's flags.
 * Exceptions become a ResponseCode paired with a null result. Connectivity is tracked from
 * construction onward, and losing internet cancels every source registered in runningTasks.
 */
using CustomerApp.Common.Helpers;
using CustomerApp.Common.Interfaces;
using CustomerApp.Common.Models;
using CustomerApp.Common.Models.Enums;
using MonkeyCache;
using Newtonsoft.Json;
using Polly;
using Refit;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace CustomerApp.Services
{
    public abstract class BaseApiService<IApiInterface> : BaseService, IBaseApiService
    {
        /// <summary>
        /// Maps task ids to their cancellation sources. An entry is removed when its request
        /// completes, or cancelled and removed when connectivity is lost.
        /// </summary>
        protected readonly IDictionary<int, System.Threading.CancellationTokenSource> runningTasks = new Dictionary<int, System.Threading.CancellationTokenSource>();
        /// <summary>
        /// Default key that InvalidateCache uses when no key is given.
        /// </summary>
        protected string CacheKey;
        protected IConnectivity Connectivity;

        protected IApiInterface RestApi;
        protected ISettingsService SettingsService;

        protected BaseApiService(IConnectivity connectivity, ISettingsService settingsService, IApiInterface customerAppBlobApi)
        {
            // A null API throws ArgumentNullException before the other dependencies are checked.
            ResetApiHandler(customerAppBlobApi);

            SettingsService = settingsService ?? throw new ArgumentNullException(nameof(settingsService));
            Connectivity = connectivity ?? throw new ArgumentNullException(nameof(connectivity));
            // The initial state comes from the connectivity service; later updates arrive only
            // through OnConnectivityChanged.
            IsConnected = Connectivity.IsConnected;
            Connectivity.ConnectivityChanged += OnConnectivityChanged;
        }

        #region Properties

        private bool _IsConnected;

        public bool IsConnected
        {
            get => _IsConnected;
            set
            {
                if (_IsConnected == value)
                    return;
                _IsConnected = value;
                RaisePropertyChanged();
            }
        }

        #endregion

        #region Methods

        public void InvalidateCache(string key = "")
        {
            // A null or empty key falls back to CacheKey.
            if(string.IsNullOrEmpty(key))
            {
                key = CacheKey;
            }

            _MonkeyCacheService.Empty(key);
        }

        public void ResetApiHandler(IApiInterface restApi)
        {
            if (restApi == null)
                throw new ArgumentNullException(nameof(restApi));
            RestApi = restApi;
        }

        protected T ReadFromCache<T>(string key)
        {
            T result = default;

            // A failed cache read is written to the console and swallowed, so the method returns
            // default, which is null for reference types.
            try
            {
                result = _MonkeyCacheService.Get<T>(key);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }

            return result;
        }

        protected async Task<TData> RemoteRequestAsync<TData>(Task<TData> task) where TData : class
        {
            // retry if it is a reasonable expectation for the task to complete successfully
            var policy = Policy.Handle<WebException>()
                               .Or<ApiException>(exception => exception.StatusCode != System.Net.HttpStatusCode.Forbidden)
                               .Or<System.TimeoutException>()
                               .Or<System.Threading.Tasks.TaskCanceledException>()
                               .WaitAndRetryAsync(retryCount: 3, sleepDurationProvider: retryAttempt => TimeSpan.FromSeconds(Math.Pow(2, retryAttempt)), onRetry: OnRetry);

            // Allows up to three retries, waiting 2^attempt seconds between them: 2, 4 and then 8
            // seconds. A Forbidden ApiException is not retried.
            return await policy.ExecuteAsync(async () =>
            {
                TData result = null;
                // A cancelled task is not awaited; it is logged and yields null.
                if (!task.IsCanceled)
                {
                    try
                    {
                        // Exceptions from the awaited task are logged and turned into a null
                        // result inside the delegate. A successful task is removed from
                        // runningTasks by its id.
                        result = await task.ConfigureAwait(false);
                        runningTasks.Remove(task.Id);
                    }
                    catch (ApiException apiException)
                    {
                        LogApiException(apiException);
                    }
                    catch (Exception ex)
                    {
                        _Logger.Error(nameof(RemoteRequestAsync), ex);
                    }
                    return result;
                }
                else
                {
                    _Logger.Error(nameof(RemoteRequestAsync), task.Exception);
                    return null;
                }
            });
        }


        protected T ReturnUpdateCache<T>(ICacheableApiRequest request, T result)
        {
            if (request.SaveToCache)
            {
                // CacheDuration is in minutes; for example, 15 keeps the entry for a quarter hour.
                WriteToCache(request.CacheKey, result, TimeSpan.FromMinutes(request.CacheDuration));
            }

            if (request.InvalidateCache)
            {
                // This runs after the write, so a request with both flags set ends with its key
                // emptied.
                InvalidateCache(request.CacheKey);
            }

            return result;
        }

        private void LogApiException(ApiException apiException)
        {
            // Null-conditional access lets missing request or URI details be logged as null values
            // instead of throwing.
            _Logger.Log("ApiException", new Dictionary<string, string> { { "url", apiException?.RequestMessage?.RequestUri?.AbsoluteUri }, { "message", apiException?.Message }, { "content", apiException?.Content } });
        }

        protected async Task<(ResponseCode, T)> RunApiAsync<T>(Task<T> task, ICacheableApiRequest request,
            [System.Runtime.CompilerServices.CallerMemberName] string callerMember = "",
            [System.Runtime.CompilerServices.CallerLineNumber] int sourceLineNumber = 0) where T : class
        {
            // Return cached when offline & cached
            if (IsOfflineUseCache(request) || IsCacheNotExpired(request))
            {
                // Two cases return the cached value as Ok with no network call. One is being
                // offline with any cached entry, even an expired one. The other is having an
                // unexpired entry when Force is not set.
                return (ResponseCode.Ok, ReadFromCache<T>(request.CacheKey));
            }

            try
            {
                T result = null;
                result = await RemoteRequestAsync(task);

                // A null result, such as one from a logged failure inside RemoteRequestAsync,
                // skips caching and falls through to Unknown at the end.
                if (result != null)
                {

                    return (ResponseCode.Ok, ReturnUpdateCache(request, result));
                }
            }
            catch (UriFormatException ex)
            {
                _Logger.Error(callerMember, ex);
                return (ResponseCode.InvalidUrl, null);
            }
            catch (ArgumentException ex)
            {
                _Logger.Error(callerMember, ex);
                return (ResponseCode.BadRequest, null);
            }
            catch (ValidationApiException ex)
            {
                // ValidationApiException derives from Refit's ApiException, so this clause must
                // stay ahead of the general ApiException clause to yield BadRequest.
                _Logger.Error(callerMember, ex);
                return (ResponseCode.BadRequest, null);
            }
            catch (ApiException apiException)
            {
                LogApiException(apiException);

                _Logger.Report(apiException, new Dictionary<string, string> {
                    { "callerMember", callerMember },
                    { "sourceLineNumber", sourceLineNumber.ToString() },
                    { "message", apiException.Message },
                    { "method", apiException.RequestMessage.Method.ToString() },
                    { "statusCode", apiException.StatusCode.ToString() },
                    { "uri", apiException.Uri.AbsoluteUri },
                    { "content", apiException.Content }
                });

                // Forbidden gets its own code; any other API status is reported as
                // InternalServerError.
                if (apiException.StatusCode == HttpStatusCode.Forbidden)
                {
                    return (ResponseCode.Forbidden, null);
                }

                return (ResponseCode.InternalServerError, null);
            }
            catch (Exception ex)
            {
                _Logger.Error(callerMember, ex);
                return (ResponseCode.Unknown, null);

            }
            return (ResponseCode.Unknown, null);
        }

        protected void WriteToCache<T>(string key, T value, TimeSpan expiration)
        {
            _MonkeyCacheService.Add(key, value, expiration);
        }

        private bool IsCacheNotExpired(ICacheableApiRequest request)
        {
            // Force bypasses the cache. Otherwise the request must opt into caching, and the entry
            // must both exist and be unexpired.
            return !request.Force && request.SaveToCache && !_MonkeyCacheService.IsExpired(request.CacheKey) && _MonkeyCacheService.Exists(request.CacheKey);
        }

        private bool IsOfflineUseCache(ICacheableApiRequest request)
        {
            // Offline use ignores expiry: any existing entry for a caching request is served. This
            // reads the connectivity service directly, not the IsConnected property.
            return !Connectivity.IsConnected && request.SaveToCache && _MonkeyCacheService.Exists(request.CacheKey);
        }

        private void OnConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            // Any access other than full internet, including constrained or local-only access,
            // counts as disconnected.
            IsConnected = e.NetworkAccess == NetworkAccess.Internet;

            if (!IsConnected)
            {
                // ToList copies the entries, so removing them while iterating does not break the
                // enumeration.
                foreach (var runningTask in runningTasks.ToList())
                {
                    runningTask.Value.Cancel();
                    runningTasks.Remove(runningTask.Key);
                }
            }
        }

        private void OnRetry(Exception exception, TimeSpan timeSpan, Context context)
        {
            // Only ApiException retries are logged, with their URL and message.
            var apiException = exception as ApiException;
            if(apiException != null)
            {
                _Logger.Log("ApiRetryInfo", new Dictionary<string, string> { { "url", apiException?.RequestMessage?.RequestUri?.AbsoluteUri }, { "message", apiException?.Message } });
            }
        }

        #endregion
    }
}
