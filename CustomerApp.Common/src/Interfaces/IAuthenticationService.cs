using System.Threading.Tasks;
using CustomerApp.Common.Models;
using CustomerApp.Common.Models.CustomerVerification;

namespace CustomerApp.Common.Interfaces
{
    /// <summary>
    /// Top level interface in CustomerApp.Common.Interfaces
    /// </summary>
    public interface IAuthenticationService
    {
        bool IsAuthenticated { get; }

        /// <summary>
        /// rememberMe defaults to true, so a caller wanting the other behaviour must pass false
        /// explicitly.
        /// </summary>
        Task<TokenResponse> Login(TokenRequest tokenRequest, bool rememberMe = true);

        Task<SignupResponse> Signup(SignupRequest signupRequest);

        Task<TokenResponse> RefreshToken(string refreshToken = null);

        /// <summary>
        /// clearData defaults to false; LogOutAndClearData is the separately named entry point for
        /// the clearing case.
        /// </summary>
        void LogOut(bool clearData = false);

        void LogOutAndClearData();

        Task<string> GetAccessToken();

        Task<UserInfo> GetUserInfoAsync();

        /// <summary>
        /// Returns a string rather than the updated UserInfo.
        /// </summary>
        Task<string> UpdateUserProfileAsync(UserInfo userInfo);

        Task<ResetPasswordResponse> ResetPasswordAsync(ChangePasswordRequest changePasswordRequest);

        Task<bool> ForgotPasswordAsync(ForgotPasswordRequest forgotPasswordRequest);

        Task<string> SendEmailConfirmationAsync();

        Task<string> SendPhoneNumberConfirmationCodeAsync();

        Task<string> ConfirmPhoneNumberAsync(string code);

        Task<DriversLicenseConfirmationStatus> CheckDriversLicenseConfirmationAsync();

        Task RequestAccountDeletionAsync();

        void SetEmailConfirmed();

        void SetPhoneConfirmed();

        /// <summary>
        /// Checks the refresh token in local DB and handles auth. If local refreh token not found, user remains logged out.
        /// </summary>
        /// <returns></returns>
        Task HandleStartupAuth();
    }
}
