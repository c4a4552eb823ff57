/*
 * Wraps the ICustomerAppApi client, which the base class exposes as RestApi, so callers get one
 * async method per remote operation of the customer app: markets, image uploads, offer requests,
 * settings, instant access, saved homes, tags and saved searches. Most methods hand the client's
 * task to the base helper RemoteRequestAsync and return its result unchanged. Others pass the task
 * with a request object to RunApiAsync and return a (ResponseCode, value) tuple. The instant
 * access methods discard the code RunApiAsync yields, decide success from the HTTP status of the
 * response, and log failures. Market loading falls back to a JSON resource embedded in the
 * assembly, and tag saving turns a server error body into a validation result.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using CustomerApp.Common.Api;
using CustomerApp.Common.Constants;
using CustomerApp.Common.Extensions;
using CustomerApp.Common.Helpers;
using CustomerApp.Common.Interfaces;
using CustomerApp.Common.Models;
using CustomerApp.Common.Models.Enums;
using CustomerApp.Common.Models.CustomerProfile;
using CustomerApp.Common.Models.Requests;
using CustomerApp.Common.Models.InstantAccess;
using Concrete.Mobile.Logging.Abstractions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Refit;

namespace CustomerApp.Services
{
    /// <summary>
    ///     Implements the helix customer api service.
    /// </summary>
    /// <seealso cref="BaseApiService{ICustomerAppApi}" />
    /// <seealso cref="ICustomerApiService" />
    public class CustomerApiService : BaseApiService<ICustomerAppApi>, ICustomerApiService
    {
        /// <summary>
        /// Used for the error reports in the market fallback paths, the instant access calls and
        /// tag error parsing.
        /// </summary>
        private readonly ILogger _logger;

        /// <summary>
        ///     Initializes a new instance of the <see cref="CustomerApiService" /> class.
        /// </summary>
        /// <param name="connectivity">The connectivity<see cref="IConnectivity" />.</param>
        /// <param name="settingsService">The settings service<see cref="ISettingsService" />.</param>
        /// <param name="customerAppBlobApi">The helix blob api<see cref="ICustomerAppApi" />.</param>
        /// <param name="logger">The logger<see cref="ILogger" />.</param>
        public CustomerApiService(IConnectivity connectivity, ISettingsService settingsService,
            ICustomerAppApi customerAppBlobApi, ILogger logger) : base(connectivity, settingsService, customerAppBlobApi)
        {
            // CacheKey is not declared in this class, so it belongs to the base; each instance
            // gives it the same fixed value.
            CacheKey = "CustomerApiService-CacheKey";

            // Only the logger is checked here; the other dependencies go to the base constructor
            // unchecked by this class.
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }

        /// <inheritdoc />
        public async Task<IEnumerable<MarketArea>> GetAllMarketsAsync(
            CancellationToken cancellationToken = default(CancellationToken))
        {
            // The embedded JSON list is the answer both when the remote call throws and when it
            // returns nothing, so callers get an empty sequence only if the resource also fails.
            try
            {
                // The backup argument is evaluated before IfNullOrEmptyUseBackup runs, so the
                // embedded file is read and parsed on every call, even when the remote list is
                // used.
                return (await RemoteRequestAsync(RestApi.GetAllMarketsAsync(cancellationToken)))
                    .IfNullOrEmptyUseBackup(GetMarketAreasFromJson());
            }
            catch (Exception ex)
            {
                _logger.Error($"Failed to retrieve markets", ex);
                // Logging the failure comes first so the cause is kept even though the caller sees
                // a normal, backup-filled result.
                return GetMarketAreasFromJson();
            }
        }

        /// <inheritdoc />
        public async Task<string> GetImageUploadStatusAsync(string key,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            return await RemoteRequestAsync(RestApi.GetImageUploadStatusAsync(key, cancellationToken));
        }

        /// <inheritdoc />
        public async Task<string> GetUploadTokenAsync(string bloburi, string method,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            return await RemoteRequestAsync(RestApi.GetUploadTokenAsync(bloburi, method, cancellationToken));
        }

        /// <inheritdoc />
        public async Task<(ResponseCode, string)> GetUploadTokenAsync(GetUploadTokenRequest request,
            CancellationToken cancellationToken = default)
        {
            var apiTask = RestApi.GetUploadTokenAsync(request.BlobUri, request.Method);

            // The tuple from RunApiAsync is returned as built; this method adds no handling of its
            // own.
            return await RunApiAsync(apiTask, request).ConfigureAwait(false);
        }

        /// <inheritdoc />
        public async Task<(ResponseCode, IEnumerable<OfferRequestDetails>)> LoadAllRequestsAsync(
            CancellationToken cancellationToken = default)
        {
            var apiTask = RestApi.LoadAllRequestsAsync(cancellationToken);

            // The remote call takes no arguments, so a new empty LoadAllRequestsRequest is what
            // goes with the task to RunApiAsync.
            return await RunApiAsync(apiTask, new LoadAllRequestsRequest()).ConfigureAwait(false);
        }

        /// <inheritdoc />
        public async Task<OfferRequestDetails> LoadRequestDetailsAsync(string key,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            return await RemoteRequestAsync(RestApi.LoadRequestDetailsAsync(key, cancellationToken));
        }

        /// <inheritdoc />
        public async Task<string> RenewOfferAsync(string key,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            return await RemoteRequestAsync(RestApi.RenewOfferAsync(key, cancellationToken));
        }

        /// <inheritdoc />
        public async Task<string> SetImageUploadStatusAsync(string key, ImageViewModel payload,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            return await RemoteRequestAsync(RestApi.SetImageUploadStatusAsync(key, payload, cancellationToken));
        }

        /// <inheritdoc />
        public async Task<string> SubmitContactRequest(
            [Body] ContactRequest request)
        {
            return await RemoteRequestAsync(RestApi.SubmitContactRequest(request));
        }

        /// <inheritdoc />
        public async Task<(ResponseCode, HelixSettings)> GetSettings(CancellationToken cancellationToken = default)
        {
            var apiTask = RestApi.GetSettings(cancellationToken);

            // As with the request list, an empty HelixSettingsRequest accompanies the task because
            // the settings call has no parameters.
            return await RunApiAsync(apiTask, new HelixSettingsRequest()).ConfigureAwait(false);
        }

        /// <inheritdoc />
        public async Task<(ResponseCode, string)> CheckInstantAccessAvailabilityAsync(InstantAccessRequest request,
            CancellationToken cancellationToken = default)
        {
            var apiTask = RestApi.CheckInstantAccessAvailabilityAsync(request, cancellationToken);

            // The response code from RunApiAsync is discarded; only the raw response is kept and
            // judged below.
            var (_, response) = await RunApiAsync(apiTask, request).ConfigureAwait(false);

            // A null response or one without content leaves the text null instead of throwing, so
            // the error branch can still run and log.
            var responseContent = response?.Content is null ? null : await response.Content.ReadAsStringAsync();
            // Success is decided by the HTTP status alone; for example a 404 with a body returns
            // Error together with that body.
            if (response != null && response.IsSuccessStatusCode)
            {
                return (ResponseCode.Success, responseContent);
            }

            // When the response is null the status part of the message is empty, and the content
            // part is empty too.
            _logger.Error($"CheckInstantAccessAvailabilityAsync - {response?.StatusCode} - {responseContent}");
            return (ResponseCode.Error, responseContent);
        }

        /// <summary>
        /// Retrieves the instant access key asynchronous.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>
        ///     Tuple: ResponseCode and InstantAccessAvailabilityResponse
        /// </returns>
        public async Task<(ResponseCode, string)> RetrieveInstantAccessKeyAsync(InstantAccessRequest request,
            CancellationToken cancellationToken = default)
        {
            var apiTask = RestApi.RetrieveInstantAccessKeyAsync(request, cancellationToken);

            // Unlike the availability check, the lines below read the body and status without a
            // null test, so here the response and its content must both be present.
            var (_, response) = await RunApiAsync(apiTask, request).ConfigureAwait(false);

            // The body is read before the status test so it is returned, and logged, in both the
            // success and the error case.
            var responseContent = await response.Content.ReadAsStringAsync();
            if (response.IsSuccessStatusCode)
            {
                return (ResponseCode.Success, responseContent);
            }

            _logger.Error($"RetrieveInstantAccessKeyAsync - {response.StatusCode} - {responseContent}");
            return (ResponseCode.Error, responseContent);
        }

        public async Task<(ResponseCode, string)> SubmitInstantAccessFeedbackAsync(Feedback feedback,
            CancellationToken cancellationToken = default)
        {
            var apiTask = RestApi.SubmitInstantAccessFeedbackAsync(feedback, cancellationToken);

            // Same flow as the instant access key call, with the feedback object passed to
            // RunApiAsync as the request.
            var (_, response) = await RunApiAsync(apiTask, feedback).ConfigureAwait(false);

            var responseContent = await response.Content.ReadAsStringAsync();
            if (response.IsSuccessStatusCode)
            {
                return (ResponseCode.Success, responseContent);
            }

            _logger.Error($"SubmitInstantAccessFeedbackAsync - {response.StatusCode} - {responseContent}");
            return (ResponseCode.Error, responseContent);
        }

        /// <summary>
        ///     Gets the market areas from json.
        /// </summary>
        /// <returns>
        ///     The <see cref="IEnumerable{MarketArea}" />.
        /// </returns>
        private IEnumerable<MarketArea> GetMarketAreasFromJson()
        {
            try
            {
                // The resource is looked up under the assembly name plus this file name; for an
                // assembly named Foo the name is Foo.allMarketsBackup.json.
                var resourceName = $"allMarketsBackup.json";
                var assembly = GetType().Assembly;

                // If no such resource exists, GetManifestResourceStream gives null and the
                // StreamReader constructor throws, which lands in the catch below.
                using (var stream =
                    new StreamReader(assembly.GetManifestResourceStream($"{assembly.GetName().Name}.{resourceName}")))
                {
                    var json = stream.ReadToEnd();
                    // The file must hold a JSON array of MarketArea objects; a literal null in it
                    // would be returned as null.
                    return JsonConvert.DeserializeObject<IEnumerable<MarketArea>>(json);
                }
            }
            catch (Exception ex)
            {
                _logger.Error($"Failed to get markets from local json", ex);
                // An empty array rather than null, so callers of the market list can enumerate the
                // result without a null check.
                return new MarketArea[] { };
            }
        }

        #region Customer Profile

        /// <inheritdoc />
        public async Task<IEnumerable<SavedHomeResponse>> GetSavedHomesAsync()
        {
            return await RemoteRequestAsync<IEnumerable<SavedHomeResponse>>(RestApi.GetSavedHomesAsync());
        }

        /// <inheritdoc />
        public async Task<SavedHomeResponse> GetSavedHomeAsync(string listingId)
        {
            return await RemoteRequestAsync(RestApi.GetSavedHomeAsync(listingId));
        }

        /// <inheritdoc />
        public async Task<SavedHomeResponse> UpdatedSavedHomeAsync(SavedHomeRequest savedHomeRequest)
        {
            return await RemoteRequestAsync(RestApi.UpdateSavedHomeAsync(savedHomeRequest));
        }

        // Request successful. no item body expected
        /// <inheritdoc />
        public async Task<string> DeleteSavedHomeAsync(string listingId)
        {
            return await RemoteRequestAsync(RestApi.DeleteSavedHomeAsync(listingId));
        }

        /// <inheritdoc />
        public async Task<SavedHomeResponse> SaveHomeAsync(SavedHomeRequest savedHomeRequest)
        {
            return await RemoteRequestAsync(RestApi.SaveHomeAsync(savedHomeRequest));
        }

        // Server returns void
        /// <inheritdoc />
        public async Task<Result> SaveTagAsync(TagRequest tagRequest)
        {
            // Bypasses RemoteRequestAsync and calls the client directly, so every failure has to
            // be caught here and turned into a Result.
            try
            {
                await RestApi.SaveTagAsync(tagRequest);
                return Result.Create(true);
            }
            catch (Exception exception)
            {
                // Only a Refit ApiException that carries a response body is parsed; network
                // errors, cancellation, or an error without a body give a plain failed result.
                if (exception is ApiException apiException && apiException.HasContent)
                    return HandleSaveTagError(apiException.Content);
                else
                    return Result.Create(false);
            }
        }

        /// <inheritdoc />
        public async Task<(ResponseCode, IEnumerable<TagResponse>)> GetTagsAsync(
            CancellationToken cancellationToken = default)
        {
            var apiTask = RestApi.GetTagsAsync(cancellationToken);

            return await RunApiAsync(apiTask, new GetUserTagsRequest()).ConfigureAwait(false);
        }

        /// <inheritdoc />
        public async Task<string> DeleteTagAsync(string tagName)
        {
            return await RemoteRequestAsync(RestApi.DeleteTagAsync(tagName));
        }

        /// <inheritdoc />
        public async Task<SavedSearchResponse> SaveSearchAsync(SavedSearchRequest savedSearchRequest)
        {
            return await RemoteRequestAsync(RestApi.SaveSearchAsync(savedSearchRequest));
        }

        /// <inheritdoc />
        public async Task<IEnumerable<SavedSearchResponse>> GetSavedSearchesAsync()
        {
            return await RemoteRequestAsync(RestApi.GetSavedSearchesAsync());
        }

        /// <inheritdoc />
        public async Task<string> DeleteSavedSearchAsync(int searchId)
        {
            return await RemoteRequestAsync(RestApi.DeleteSavedSearchAsync(searchId));
        }

        /// <inheritdoc />
        public async Task<SavedSearchResponse> UpdateSavedSearchAsync(SavedSearchRequest savedSearchRequest)
        {
            return await RemoteRequestAsync(RestApi.UpdateSavedSearchAsync(savedSearchRequest));
        }

        /// <summary>
        /// Turns a server error body into a validation failure whose single message is the first
        /// error detail.
        /// </summary>
        internal Result HandleSaveTagError(string content)
        {
            try
            {
                var jsonContent = JObject.Parse(content);
                // For a body like {"Error":{"Details":[{"Message":"Tag exists"}]}} the message is
                // "Tag exists"; a missing key or an empty Details array throws and is handled
                // below.
                var message = jsonContent["Error"]["Details"][0]["Message"].ToString();

                // The message goes into a one-element array, so callers see exactly one validation
                // message even when the server sent several details.
                return Result.Create(false, ResultTypes.Validation, new string[] { message });
            }
            catch (Exception e)
            {
                // Any body that cannot be parsed or lacks the expected path is logged in full and
                // reported as a plain failure, like a save error without content.
                _Logger.Error($"Failed to parse SaveTagError.  Content: {content}", e);
                return Result.Create(false);
            }
        }

        #endregion
    }
}
