/*
 * Declares Refit endpoints for account work: profile updates, sign-up, password recovery and
 * reset, email and phone confirmation, user info, driver's license checks and deletion requests.
 * Refit builds the implementation, so each method's route, verb and headers come only from its
 * attributes.
 */
using System.Threading;
using System.Threading.Tasks;
using CustomerApp.Common.Models;
using Refit;
using CustomerApp.Common.Models.CustomerVerification;

namespace CustomerApp.Common.Api
{
    /// <summary>
    /// Every method inherits these JSON and user-agent headers. Only some add the Bearer
    /// Authorization header; ForgotPasswordAsync and RegisterAsync add none.
    /// </summary>
    [Headers("Content-Type: application/json", "User-Agent: opmobile")]
    public interface ICustomerAppAuthApi
    {
        /// <summary>
        /// Updates customer profile and data base.
        /// </summary>
        [Post("/profile")]
        [Headers("Authorization: Bearer")]
        Task<string> UpdateUserProfileAsync(UserInfo userInfo, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// The bool result is read from the response body, not taken from the HTTP status.
        /// </summary>
        [Post("/forgot-password")]
        Task<bool> ForgotPasswordAsync(ForgotPasswordRequest forgotPasswordRequest, CancellationToken cancellationToken = default(CancellationToken));

        [Post("/register")]
        Task<SignupResponse> RegisterAsync(SignupRequest signupRequest, CancellationToken cancellationToken = default(CancellationToken));

        [Post("/reset-password")]
        [Headers("Authorization: Bearer")]
        Task<ResetPasswordResponse> ResetPasswordAsync(ChangePasswordRequest changePasswordRequest, CancellationToken cancellationToken = default(CancellationToken));

        [Post("/send-email-confirmation")]
        [Headers("Authorization: Bearer")]
        Task<string> SendEmailConfirmationAsync(ConfirmEmailRequest confirmEmailRequest, CancellationToken cancellationToken = default(CancellationToken));

        [Post("/send-phone-number-confirmation")]
        [Headers("Authorization: Bearer")]
        Task<string> SendPhoneNumberConfirmationAsync(CancellationToken cancellationToken = default(CancellationToken));

        [Post("/confirm-phone-number")]
        [Headers("Authorization: Bearer")]
        Task<string> ConfirmPhoneNumberAsync(ConfirmPhoneNumberData data, CancellationToken cancellationToken = default(CancellationToken));

        [Get("/info")]
        [Headers("Authorization: Bearer")]
        Task<UserInfo> GetUserInfoAsync(CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// A POST even though it only returns a status, and it sends no request body.
        /// </summary>
        [Post("/drivers-license-confirmation")]
        [Headers("Authorization: Bearer")]
        Task<DriversLicenseConfirmationStatus> CheckDriversLicenseConfirmationAsync(CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// With a plain Task there is no body to read, and Refit throws ApiException when the
        /// response status is not a success.
        /// </summary>
        [Post("/customer-user-request-delete")]
        [Headers("Authorization: Bearer")]
        Task RequestAccountDeletionAsync(CancellationToken cancellationToken = default);
    }
}
