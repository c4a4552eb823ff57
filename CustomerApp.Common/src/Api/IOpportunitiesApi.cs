/*
 * Declares authenticated Refit calls for unlocking an instant-access showing, confirming it, and
 * uploading an identification photo.
 */
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using CustomerApp.Common.Models;
using CustomerApp.Common.Models.CustomerVerification;
using Refit;

namespace CustomerApp.Common.Api
{
    public interface IOpportunitiesApi
    {
        /// <summary>
        /// Because this returns HttpResponseMessage, Refit hands back the raw response instead of
        /// throwing on an error status, so callers must check the status code themselves.
        /// </summary>
        [Post("/showings/instant-access/{showingKey}/unlock-door")]
        [Headers("Authorization: Bearer")]
        Task<HttpResponseMessage> InstantAccessUnlockDoorAsync(string showingKey, CancellationToken cancellationToken = default);

        /// <summary>
        /// The true argument makes Refit buffer the serialized body before sending instead of
        /// streaming it.
        /// </summary>
        [Post("/customer-verification/photo-id")]
        [Headers("Authorization: Bearer")]
        Task<HttpResponseMessage>
            UploadIdentificationPhotoAsync([Body(BodySerializationMethod.Serialized, true)]
                PhotoVerification photoVerification, CancellationToken cancellationToken = default);

        [Patch("/showings/instant-access/{showingKey}")]
        [Headers("Authorization: Bearer")]
        Task<HttpResponseMessage> ConfirmInstantAccessShowingAsync(string showingKey, [Body(BodySerializationMethod.Serialized, true)] Payload[] payloads, CancellationToken cancellationToken = default);
    }
}
