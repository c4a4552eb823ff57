using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using CustomerApp.Common.Models;
using Refit;
using CustomerApp.Common.Models.CustomerVerification;
using CustomerApp.Common.Models.InstantAccess;
using System.Collections.Generic;
using CustomerApp.Common.Models.CustomerProfile;
using CustomerApp.Common.Models.Listings;
using CustomerApp.Common.Models.Requests;

namespace CustomerApp.Common.Api
{
    /// <summary>
    /// Request>SYS API
    /// </summary>
    [Headers("Content-Type: application/json", "User-Agent: opmobile")]
    public interface ICustomerAppApi
    {
        /// <summary>
        /// List all Requests for a Customer with Statuses
        /// </summary>
        [Get("/requests")]
        [Headers("Authorization: Bearer")]
        Task<IEnumerable<OfferRequestDetails>> LoadAllRequestsAsync(CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Get a Request Details for a Customer
        /// </summary>
        [Get("/requests/{key}")]
        Task<OfferRequestDetails> LoadRequestDetailsAsync(string key, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Get image upload status for Customer.
        /// offerkey - Offer key for website BuyerRequests[BuyerRequestKey]
        /// </summary>
        [Get("/request/{key}/image-upload-status")]
        Task<string> GetImageUploadStatusAsync(string key, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Set image upload status for Customer.
        /// offerkey - Offer key for website BuyerRequests[BuyerRequestKey]
        /// </summary>
        [Post("/request/{key}/image-upload-status")]
        [Headers("Authorization: Bearer")]
        Task<string> SetImageUploadStatusAsync(string key, ImageViewModel payload, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Gets the Access token for uploading images
        /// </summary>
        [Get("/request/image-token?bloburi={bloburi}&method={method}")]
        Task<string> GetUploadTokenAsync(string bloburi, string method, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Renew offer for closed lost offer.
        /// POST: This will renew the offer for a closed lost customer
        /// </summary>
        [Post("/offers/{key}/renew")]
        Task<string> RenewOfferAsync(string key, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// No Authorization header is declared here, so this call goes out with only the
        /// interface-level headers.
        /// </summary>
        [Get("/market-areas")]
        Task<IEnumerable<MarketArea>> GetAllMarketsAsync(CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// The request object is sent as the body, and there is no cancellation token.
        /// </summary>
        [Post("/dispositions/contact-request")]
        Task<string> SubmitContactRequest([Body] ContactRequest request);

        [Get("/settings")]
        Task<HelixSettings> GetSettings(CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Returns the raw response, so the caller interprets the status and reads the body itself.
        /// </summary>
        [Post("/showings/instant-access-availability")]
        [Headers("Authorization: Bearer")]
        Task<HttpResponseMessage> CheckInstantAccessAvailabilityAsync([Body] InstantAccessRequest request,
           CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Uses the same InstantAccessRequest body as the availability check, but posts to a
        /// different route.
        /// </summary>
        [Post("/showings/instant-access")]
        [Headers("Authorization: Bearer")]
        Task<HttpResponseMessage> RetrieveInstantAccessKeyAsync([Body] InstantAccessRequest request,
            CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Sends the Feedback object as the body and returns the raw response for the caller to
        /// inspect.
        /// </summary>
        [Post("/visitor-feedback")]
        [Headers("Authorization: Bearer")]
        Task<HttpResponseMessage> SubmitInstantAccessFeedbackAsync([Body] Feedback feedback,
            CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Get user saved homes
        /// </summary>
        [Get("/saved-homes")]
        [Headers("Authorization: Bearer")]
        Task<IEnumerable<SavedHomeResponse>> GetSavedHomesAsync(CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Get a user saved home
        /// </summary>
        [Get("/saved-homes/{listingId}")]
        [Headers("Authorization: Bearer")]
        Task<SavedHomeResponse> GetSavedHomeAsync(string listingId, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Update user saved homes
        /// </summary>
        [Put("/saved-homes")]
        [Headers("Authorization: Bearer")]
        Task<SavedHomeResponse> UpdateSavedHomeAsync([Body] SavedHomeRequest savedHomeRequest, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Remove user saved homes
        /// </summary>
        [Delete("/saved-homes/{listingId}")]
        [Headers("Authorization: Bearer")]
        Task<string> DeleteSavedHomeAsync(string listingId, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Save a Home
        /// </summary>
        [Post("/saved-homes")]
        [Headers("Authorization: Bearer")]
        Task<SavedHomeResponse> SaveHomeAsync([Body] SavedHomeRequest savedHomeRequest, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Save a Tag
        /// </summary>
        [Post("/tags")]
        [Headers("Authorization: Bearer")]
        Task<TagResponse> SaveTagAsync([Body] TagRequest tagRequest, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Get Tags
        /// </summary>
        [Get("/tags")]
        [Headers("Authorization: Bearer")]
        Task<IEnumerable<TagResponse>> GetTagsAsync(CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Remove a tag
        /// </summary>
        [Delete("/tags/{tagName}")]
        [Headers("Authorization: Bearer")]
        Task<string> DeleteTagAsync(string tagName, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Save a Search
        /// </summary>
        [Post("/searches")]
        [Headers("Authorization: Bearer")]
        Task<SavedSearchResponse> SaveSearchAsync([Body] SavedSearchRequest savedSearchRequest, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Get Saved Searches
        /// </summary>
        [Get("/searches")]
        [Headers("Authorization: Bearer")]
        Task<IEnumerable<SavedSearchResponse>> GetSavedSearchesAsync(CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Remove user saved search
        /// </summary>
        [Delete("/searches/{searchId}")]
        [Headers("Authorization: Bearer")]
        Task<string> DeleteSavedSearchAsync(int searchId, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Update a Saved Search
        /// </summary>
        [Put("/searches")]
        [Headers("Authorization: Bearer")]
        Task<SavedSearchResponse> UpdateSavedSearchAsync([Body] SavedSearchRequest savedSearchRequest, CancellationToken cancellationToken = default(CancellationToken));

    }
}
