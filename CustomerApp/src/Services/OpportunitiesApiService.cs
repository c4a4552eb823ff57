/*
 * Wraps three opportunities API calls (door unlock, identification photo upload and showing
 * confirmation) and reduces each result to a ResponseCode plus the response body text. Each method
 * checks its request for nulls, builds the API call and hands it to the inherited RunApiAsync with
 * the request and operation name. It then reads the body through GetResponseContent. Null input or
 * no response yields Error with an empty string, a success status yields Success with the body,
 * and any other status is logged with its code and body and returned as Error with that body.
 */
using CustomerApp.Common.Api;
using CustomerApp.Common.Helpers;
using CustomerApp.Common.Interfaces;
using CustomerApp.Common.Models.Enums;
using CustomerApp.Common.Models.InstantAccess;
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Uri = System.Uri;

namespace CustomerApp.Services
{
    public class OpportunitiesApiService : BaseApiService<IOpportunitiesApi>,IOpportunitiesApiService
    {
        public OpportunitiesApiService(
            IConnectivity connectivity,
            ISettingsService settingsService,
            IOpportunitiesApi opportunitiesApi) : base(connectivity,
                                                         settingsService,
                                                         opportunitiesApi)
        {
            // The base constructor runs first, so this check happens after the instance has
            // already been passed to it.
            if (opportunitiesApi == null) throw new ArgumentNullException(nameof(opportunitiesApi));

            // CacheKey is set to null on every instance of this service.
            CacheKey = null;
        }

        public async Task<(ResponseCode, string)> InstantAccessUnlockDoorAsync(InstantAccessUnlockRequest request)
        {
            // Null input is logged and answered with Error and an empty body instead of throwing.
            if (request == null)
            {
                _Logger.Error("Received a null InstantAccessUnlockRequest request in InstantAccessUnlockDoorAsync");
                return (ResponseCode.Error, "");
            }

            if(request.ShowingKey == null)
            {
                _Logger.Error("Received a null ShowingKey in InstantAccessUnlockDoorAsync");
                return (ResponseCode.Error, "");
            }

            var execution = RestApi.InstantAccessUnlockDoorAsync(request.ShowingKey);

            // Only the response is inspected afterwards; a null response is treated as "no
            // response received".
            var (Status , response) = await RunApiAsync(execution, request, "InstantAccessUnlockDoorAsync").ConfigureAwait(false);
            if (response != null)
            {
                var content = await GetResponseContent(response);
                // Content is read before the status check, so both success and failure return the
                // body text.
                if (response.IsSuccessStatusCode)
                {
                    return (ResponseCode.Success, content);
                }
                else
                {
                    // The null-conditional on response is redundant here but harmless, since this
                    // branch already has a non-null response.
                    _Logger.Error(nameof(InstantAccessUnlockDoorAsync)
                                  + " - " + $"{response?.StatusCode}" + " - " + $"{content}");
                    return (ResponseCode.Error, content);
                }
            }

            _Logger.Error("InstantAccessUnlockDoorAsync" + " - Unknown Error occurred - no response received.");

            return (ResponseCode.Error, "");
        }

        public async Task<(ResponseCode, string)> UploadIdentificationPhotoAsync(PhotoVerificationRequest photoVerificationRequest)
        {
            if (photoVerificationRequest == null)
            {
                _Logger.Error("Received a null PhotoVerificationRequest request in UploadIdentificationPhotoAsync");
                return (ResponseCode.Error, "");
            }

            // Each nested level is checked separately so the log names the exact part that was
            // missing.
            if(photoVerificationRequest.PhotoVerification == null)
            {
                _Logger.Error("Recieved a null PhotoVerification inside the request for UploadIdentificationPhotoAsync");
                return (ResponseCode.Error, "");
            }
            if(photoVerificationRequest.PhotoVerification.Photos == null)
            {
                _Logger.Error("Recieved a null Photos inside the request for UploadIdentificationPhotoAsync");
                return (ResponseCode.Error, "");
            }

            var execution = RestApi.UploadIdentificationPhotoAsync(photoVerificationRequest.PhotoVerification);

            var (Status, response) = await RunApiAsync(execution, photoVerificationRequest, "UploadIdentificationPhotoAsync").ConfigureAwait(false);
            if (response != null)
            {
                var content = await GetResponseContent(response);
                if (response.IsSuccessStatusCode)
                {
                    return (ResponseCode.Success, content);
                }
                else
                {
                    _Logger.Error(nameof(UploadIdentificationPhotoAsync)
                                  + " - " + $"{response?.StatusCode}" + " - " + $"{content}");
                    return (ResponseCode.Error, content);
                }
            }

            _Logger.Error("UploadIdentificationPhotoAsync" + " - Unknown Error occurred - no response received.");

            return (ResponseCode.Error, "");
        }

        public async Task<(ResponseCode, string)> ConfirmInstantAccessShowingAsync(ConfirmInstantAccessShowingRequest request)
        {
            // Only the request itself is checked for null here; ShowingKey and Payloads go to the
            // API as given.
            if(request == null)
            {
                _Logger.Error("Received a null ConfirmInstantAccessShowingRequest request in ConfirmInstantAccessShowingAsync");
                return (ResponseCode.Error, "");
            }

            var execution = RestApi.ConfirmInstantAccessShowingAsync(request.ShowingKey, request.Payloads);
            
            var (Status, response) = await RunApiAsync(execution, request, "ConfirmInstantAccessShowingAsync").ConfigureAwait(false);
            if (response == null)
            {
                _Logger.Error("ConfirmInstantAccessShowingAsync" + " - Unknown Error occurred - no response received.");
                return (ResponseCode.Error, "");
            }

            var content = await GetResponseContent(response);

            if (response.IsSuccessStatusCode)
            {
                return (ResponseCode.Success, content);
            }
            else
            {
                _Logger.Error(nameof(ConfirmInstantAccessShowingAsync)
                              + " - " + $"{response?.StatusCode}" + " - " + $"{content}");
                return (ResponseCode.Error, content);
            }
        }

        /// <summary>
        /// Returns an empty string when the response or its content is null, so callers never
        /// receive null as the body.
        /// </summary>
        private async Task<string> GetResponseContent(HttpResponseMessage response)
        {
            var responseContent = "";
            if (response?.Content != null)
            {
                responseContent = await response.Content.ReadAsStringAsync();
            }
            return responseContent;
        }
    }
}
