/*
 * Refit endpoints for instant-access showings: unlocking the door, uploading an identification
 * photo and confirming a showing. Each method returns the raw HttpResponseMessage, so Refit does
 * not throw on a failed status and callers must check it themselves.
 */
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using CustomerApp.Common.Models;
using Refit;
using CustomerApp.Common.Models.CustomerVerification;
using CustomerApp.Common.Models.InstantAccess;

namespace CustomerApp.Common.Api
{
    /// <summary>
    /// Request>SYS API
    /// </summary>
    [Headers(ApiServiceConstants.ContentType)]
    public interface IOpportunitiesApi
    {
        /// <summary>
        /// Header values come from ApiServiceConstants rather than literals, so editing those
        /// constants changes every method here.
        /// </summary>
        [Get("/showings/{showingKey}/instant-access-unlock")]
        [Headers(ApiServiceConstants.AuthorizationHeader)]
        Task<HttpResponseMessage> InstantAccessUnlockDoorAsync(string showingKey,
            CancellationToken cancellationToken = default(CancellationToken));

        [Post("/showings/photo-verification")]
        [Headers(ApiServiceConstants.AuthorizationHeader)]
        Task<HttpResponseMessage> UploadIdentificationPhotoAsync(PhotoVerification photoVerification,
           CancellationToken cancellationToken = default(CancellationToken));

        [Post("/showings/{showingKey}/confirm")]
        [Headers(ApiServiceConstants.AuthorizationHeader)]
        Task<HttpResponseMessage> ConfirmInstantAccessShowingAsync(string showingKey, Payload[] payloads,
            CancellationToken cancellationToken = default(CancellationToken));
    }
}
