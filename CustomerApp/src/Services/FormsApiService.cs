/*
 * Submits a form through the forms API and reduces the outcome to a response code plus the
 * server's message text. It logs a success or failure analytics event keyed by the form's
 * ConnectionId.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using CustomerApp.Common.Api;
using CustomerApp.Common.Helpers;
using CustomerApp.Common.Interfaces;
using CustomerApp.Common.Models;
using CustomerApp.Common.Models.Enums;
using CustomerApp.Common.Models.Requests;

namespace CustomerApp.Services
{
    public class FormsApiService : BaseApiService<IFormsApi>, IFormsApiService
    {
        public FormsApiService(
            IConnectivity connectivity,
            ISettingsService settingsService,
            IFormsApi formsApi)
            : base(connectivity, settingsService, formsApi)
        {
            if (formsApi is null)
            {
                throw new ArgumentNullException(nameof(formsApi));
            }
            CacheKey = null;
        }

        /// <summary>
        /// A null request or null form returns an error with an empty message without contacting
        /// the API.
        /// </summary>
        public async Task<(ResponseCode responseCode, string message)> SubmitForm(
            SubmitFormRequest request)
        {
            if (request is null)
            {
                _Logger.Error("Received a null InstantAccessUnlockRequest request in SubmitForm");
                return (ResponseCode.Error, "");
            }

            if (request.form is null)
            {
                _Logger.Error("Received a null ShowingKey in SubmitForm");
                return (ResponseCode.Error, "");
            }

            var rest = RestApi.SubmitForm(request.form, default);

            (ResponseCode responseCode, HttpResponseMessage response) =
                await RunApiAsync(rest, request).ConfigureAwait(false);

            // The result follows the HTTP status of the response, not the code returned by
            // RunApiAsync. The body is read either way, so error text from the server reaches the
            // caller.
            if (response != null)
            {
                var message = await GetResponseContent(response);

                if (response.IsSuccessStatusCode)
                {
                    _Logger.Log("UserInterestFormSuccess", new System.Collections.Generic.Dictionary<string, string>()
                    {
                        {"listingId", request.form.ConnectionId}
                    });
                    return (ResponseCode.Success, message);
                }

                _Logger.Log("UserInterestFormFailure", new System.Collections.Generic.Dictionary<string, string>()
                {
                    {"listingId", request.form.ConnectionId}
                });
                return (ResponseCode.Error, message);

            }

            // When no response came back at all, the result is an error with an empty message.
            _Logger.Log("UserInterestFormFailure", new System.Collections.Generic.Dictionary<string, string>()
            {
                {"listingId", request.form.ConnectionId}
            });
            return (ResponseCode.Error, "");
        }

        /// <summary>
        /// Returns an empty string rather than null when there is no response or no content.
        /// </summary>
        private async Task<string> GetResponseContent(HttpResponseMessage response)
        {
            string responseMessage = "";

            if (response?.Content != null)
            {
                responseMessage = await response.Content.ReadAsStringAsync();
            }

            return responseMessage;
        }
    }
}
