/*
 * Declares the app's customer-facing backend calls: upload tokens, instant access availability and
 * keys, markets, offer requests, settings, feedback, saved homes, tags and saved searches. Many
 * methods return a tuple that pairs a ResponseCode with the payload, and callers must check the
 * code before they use the value. Most methods accept an optional CancellationToken. The saved
 * home and saved search calls, SubmitContactRequest and SaveTagAsync take none, so those calls
 * cannot be cancelled by the caller. The Refit import supplies the Body attribute used on the
 * contact request.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using CustomerApp.Common.Models;
using CustomerApp.Common.Models.CustomerProfile;
using CustomerApp.Common.Models.Enums;
using CustomerApp.Common.Models.InstantAccess;
using Refit;

namespace CustomerApp.Common.Interfaces
{
    public interface ICustomerApiService
    {
        /// <summary>
        /// This overload takes a request object and returns a ResponseCode with the token. The
        /// overload further down takes a blob URI and a method and returns only a string.
        /// </summary>
        Task<(ResponseCode response, string uploadTokenResponse)> GetUploadTokenAsync(GetUploadTokenRequest request, CancellationToken cancellationToken = default);

        Task<(ResponseCode response, string availability)> CheckInstantAccessAvailabilityAsync(InstantAccessRequest request, CancellationToken cancellationToken = default);

        Task<(ResponseCode response, string uploadTokenResponse)> RetrieveInstantAccessKeyAsync(InstantAccessRequest request, CancellationToken cancellationToken = default);

        Task<IEnumerable<MarketArea>> GetAllMarketsAsync(CancellationToken cancellationToken = default);

        Task<string> GetImageUploadStatusAsync(string key, CancellationToken cancellationToken = default);

        Task<string> GetUploadTokenAsync(string bloburi, string method, CancellationToken cancellationToken = default);

        /// <summary>
        /// This tuple's payload element has no name, so it is read as Item2 rather than through a
        /// named field.
        /// </summary>
        Task<(ResponseCode response, IEnumerable<OfferRequestDetails>)> LoadAllRequestsAsync(CancellationToken cancellationToken = default);

        Task<OfferRequestDetails> LoadRequestDetailsAsync(string key, CancellationToken cancellationToken = default);

        Task<string> RenewOfferAsync(string key, CancellationToken cancellationToken = default);

        Task<string> SetImageUploadStatusAsync(string key, ImageViewModel payload, CancellationToken cancellationToken = default);

        /// <summary>
        /// Refit's Body attribute sends the request object as the HTTP request body.
        /// </summary>
        Task<string> SubmitContactRequest(
            [Body]
            ContactRequest request);

        Task<(ResponseCode response, HelixSettings settings)> GetSettings(
            CancellationToken cancellationToken = default);

        Task<(ResponseCode response, string submitResult)> SubmitInstantAccessFeedbackAsync(Feedback feedback, CancellationToken cancellationToken = default);

        /// <summary>
        /// From here on the saved home calls are keyed by listing id. Save and update both take a
        /// SavedHomeRequest, and delete returns only a string.
        /// </summary>
        Task<IEnumerable<SavedHomeResponse>> GetSavedHomesAsync();

        Task<SavedHomeResponse> GetSavedHomeAsync(string listingId);

        Task<SavedHomeResponse> SaveHomeAsync(SavedHomeRequest savedHomeRequest);

        Task<SavedHomeResponse> UpdatedSavedHomeAsync(SavedHomeRequest savedHomeRequest);

        Task<string> DeleteSavedHomeAsync(string listingId);

        Task<Result> SaveTagAsync(TagRequest tagRequest);

        Task<string> DeleteTagAsync(string tagName);

        Task<(ResponseCode response, IEnumerable<TagResponse> tags)> GetTagsAsync(CancellationToken cancellationToken = default);

        Task<SavedSearchResponse> SaveSearchAsync(SavedSearchRequest savedSearchRequest);

        Task<IEnumerable<SavedSearchResponse>> GetSavedSearchesAsync();

        /// <summary>
        /// Saved searches are deleted by an integer id, while the update call carries its data in a
        /// SavedSearchRequest.
        /// </summary>
        Task<string> DeleteSavedSearchAsync(int searchId);

        Task<SavedSearchResponse> UpdateSavedSearchAsync(SavedSearchRequest savedSearchRequest);
    }
}
