/*
 * Manages the signed-in user's session. It exchanges credentials or a refresh token for tokens
 * through the token service, stores the resulting token and the user profile in preferences, and
 * forwards account operations to the auth API. Login has to store the token before it fetches the
 * profile, because the profile fetch goes through GetAccessToken, which reads the stored token.
 * IsAuthenticated is worked out from the stored token, and replacing the token raises
 * property-changed notifications for both. LogOut wipes secure storage and passes data clearing to
 * the settings service; LogOutAndClearData also empties the cache and resets filters.
 */
using CustomerApp.Common.Api;
using CustomerApp.Common.Helpers;
using CustomerApp.Common.Interfaces;
using CustomerApp.Common.Models;
using CustomerApp.Common.Models.CustomerVerification;
using CustomerApp.Helpers;
using FreshMvvmExtended;
using FormsToolkit;
using MonkeyCache;
using Newtonsoft.Json;
using Refit;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials.Interfaces;
using Xamarin.Forms;
using IPreferences = CustomerApp.Common.Helpers.IPreferences;

namespace CustomerApp.Services
{
    public class AuthenticationService : BaseService, IAuthenticationService
    {
        #region Fields

        private readonly ISecureStorage _SecureStorage;
        private readonly ISettingsService _SettingsService;
        private readonly ITokenService _TokenService;
        private readonly IMonkeyCache _MonkeyCache;
        private readonly ICustomerAppAuthApi _CustomerAppAuthApi;
        private readonly IPreferences _Preferences;
        private readonly IMessagingService _messagingService;

        #endregion

        #region Constructors

        public AuthenticationService(ITokenService tokenService,
                                     ISettingsService settingsService,
                                     ISecureStorage secureStorage,
                                     IMonkeyCache monkeyCache,
                                     ICustomerAppAuthApi customerAppAuthApi,
                                     IPreferences preferences,
                                     IMessagingService messagingService)
        {
            _TokenService = tokenService;
            _SettingsService = settingsService;
            _SecureStorage = secureStorage;
            _MonkeyCache = monkeyCache;
            _CustomerAppAuthApi = customerAppAuthApi;
            // Only these two dependencies are null-checked; the others are stored as given.
            _Preferences = preferences ?? throw new ArgumentNullException(nameof(preferences));
            _messagingService = messagingService ?? throw new ArgumentNullException(nameof(messagingService));
        }

        #endregion

        #region Properties

        /// <summary>
        /// The token lives entirely in preferences, so it survives restarts. The setter skips the
        /// write and the notifications when Equals reports the same token. Otherwise it also raises
        /// IsAuthenticated, because that value depends on this one.
        /// </summary>
        AuthenticationToken UserAuthToken
        {
            get
            {
                return _Preferences.AuthToken;
            }
            set
            {
                if (Equals(UserAuthToken, value))
                    return;
                _Preferences.AuthToken = value;

                RaisePropertyChanged(nameof(IsAuthenticated));
                RaisePropertyChanged(nameof(UserAuthToken));
            }
        }

        /// <summary>
        /// True only when there is an access token whose expiry is later than the current local
        /// time; a missing token makes it false.
        /// </summary>
        public bool IsAuthenticated => (UserAuthToken?.AccessToken != null && UserAuthToken?.ExpirationDateTime > DateTime.Now);

        #endregion

        #region Methods

        /// <summary>
        /// Perform user login
        /// </summary>
        /// <param name="tokenRequest"></param>
        /// <returns></returns>
        public async Task<TokenResponse> Login(TokenRequest tokenRequest, bool rememberMe = true)
        {
            TokenResponse response = await _TokenService.RequestPasswordTokenAsync(tokenRequest.UserName, tokenRequest.Password).ConfigureAwait(false);

            // On an error response nothing is stored and no message is sent, so the caller must
            // check IsError.
            if (response.IsError)
                return response;

            // The token must be stored before GetUserInfoAsync, whose GetAccessToken call reads
            // it; otherwise no profile would be fetched.
            UpdateTokenStatus(response, rememberMe);

            await GetUserInfoAsync();

            // Login is announced through both the messaging service and Xamarin.Forms
            // MessagingCenter, so subscribers of either one receive it.
            _messagingService.SendMessage("UserHasLoggedIn");
            MessagingCenter.Send(this, "UserHasLoggedIn");

            return response;
        }

        public async Task<SignupResponse> Signup(SignupRequest signupRequest)
        {
            try
            {
                return await _CustomerAppAuthApi.RegisterAsync(signupRequest).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                // A Refit ApiException with a body is read as a JSON array of SignupResponseData,
                // so the caller gets the server's error details. Any other failure is logged and
                // returns a bare error response.
                if (e is ApiException apiException)
                {
                    if (apiException.Content != null)
                    {
                        SignupResponseData[] signupResponseData = JsonConvert.DeserializeObject<SignupResponseData[]>(apiException.Content);
                        return new SignupResponse { IsError = true, SignupResponseData = signupResponseData };
                    }

                    _Logger.Error("Signup Error", e);
                    return new SignupResponse { IsError = true };

                }

                _Logger.Error("Signup Error", e);
                return new SignupResponse { IsError = true };
            }
        }

        public async Task<TokenResponse> RefreshToken(string refreshToken = null)
        {
            // An explicit token wins; otherwise the stored refresh token is used, which is null
            // when no token is stored.
            TokenResponse response = await _TokenService.RequestRefreshTokenAsync(refreshToken ?? UserAuthToken?.RefreshToken).ConfigureAwait(false);

            if (response.IsError)
                return response;

            // A refreshed token is always saved with StayLoggedIn set to true, whatever the
            // earlier login chose.
            UpdateTokenStatus(response, true);

            return response;
        }

        public async Task<string> GetAccessToken()
        {
            // Refreshes only when a refresh token exists and the session is not authenticated. If
            // the refresh fails, IsAuthenticated stays false and null is returned.
            if (UserAuthToken?.RefreshToken != null && !IsAuthenticated)
            {
                await RefreshToken(UserAuthToken?.RefreshToken).ConfigureAwait(false);
            }

            if (IsAuthenticated)
            {
                return UserAuthToken?.AccessToken;
            }

            return null;
        }

        public async Task<UserInfo> GetUserInfoAsync()
        {
            // A null or empty token means there is no valid session, so the API is not called and
            // null is returned. A fetched profile is also saved to preferences.
            string token = await GetAccessToken();
            if (!string.IsNullOrEmpty(token))
            {
                UserInfo customerProfile = await _CustomerAppAuthApi.GetUserInfoAsync();
                _Preferences.UserInfo = customerProfile;
                return customerProfile;
            }
            else
            {
                return null;
            }
        }


        public async Task<string> UpdateUserProfileAsync(UserInfo userInfo)
        {
            return await _CustomerAppAuthApi.UpdateUserProfileAsync(userInfo);
        }

        public void LogOut(bool clearData = false)
        {
            _SettingsService.HandleLogout(clearData);
            _SecureStorage.RemoveAll();
        }

        public void LogOutAndClearData()
        {
            // Runs the normal logout with data clearing, then invalidates settings, empties the
            // whole cache and resets the filter repository resolved from the container.
            LogOut(true);
            _SettingsService.Invalidate();
            _MonkeyCache.EmptyAll();
            FreshIOC.Container.Resolve<IFilterRepository>().ResetFilters();
        }

        void UpdateTokenStatus(TokenResponse token, bool rememberMe = true)
        {
            // Expiry is computed from the local clock. For example, ExpiresIn 3600 at 10:00 gives
            // an expiry of 11:00, after which IsAuthenticated turns false and GetAccessToken
            // refreshes.
            UserAuthToken = new AuthenticationToken
            {
                AccessToken = token.AccessToken,
                RefreshToken = token.RefreshToken,
                ExpirationDateTime = DateTime.Now.AddSeconds(token.ExpiresIn),
                StayLoggedIn = rememberMe
            };
        }

        public async Task<ResetPasswordResponse> ResetPasswordAsync(ChangePasswordRequest changePasswordRequest)
        {
            return await _CustomerAppAuthApi.ResetPasswordAsync(changePasswordRequest);
        }

        public async Task<bool> ForgotPasswordAsync(ForgotPasswordRequest forgotPasswordRequest)
        {
            return await _CustomerAppAuthApi.ForgotPasswordAsync(forgotPasswordRequest);
        }

        public async Task<string> SendEmailConfirmationAsync()
        {
            // The success and failure URLs come from ApiHelper and are sent with the confirmation
            // request.
            return await _CustomerAppAuthApi.SendEmailConfirmationAsync(new ConfirmEmailRequest { SuccessUrl = ApiHelper.EmailSuccessUrl, FailureUrl = ApiHelper.EmailFailureUrl });
        }

        public async Task<string> SendPhoneNumberConfirmationCodeAsync()
        {
            return await _CustomerAppAuthApi.SendPhoneNumberConfirmationAsync();
        }

        public async Task<string> ConfirmPhoneNumberAsync(string code)
        {
            var confirmPhoneNumberData = new ConfirmPhoneNumberData { Code = code };
            return await _CustomerAppAuthApi.ConfirmPhoneNumberAsync(confirmPhoneNumberData);
        }

        public virtual async Task<DriversLicenseConfirmationStatus> CheckDriversLicenseConfirmationAsync()
        {
            return await _CustomerAppAuthApi.CheckDriversLicenseConfirmationAsync();
        }

        public async Task RequestAccountDeletionAsync()
        {
            await _CustomerAppAuthApi.RequestAccountDeletionAsync();
        }
        public void SetEmailConfirmed()
        {
            var userInfo = _Preferences.UserInfo;
            // The flag is stored as the string "True", not as a boolean. The profile must already
            // be in preferences, because a null value throws here. The object is written back so
            // the store holds the change.
            userInfo.EmailConfirmed = true.ToString();
            _Preferences.UserInfo = userInfo;
        }

        public void SetPhoneConfirmed()
        {
            var userInfo = _Preferences.UserInfo;
            userInfo.PhoneNumberConfirmed = true.ToString();
            _Preferences.UserInfo = userInfo;
            _Preferences.UserInfo = userInfo;
        }

        #endregion

        public async Task HandleStartupAuth()
        {
            // Only a token saved with StayLoggedIn restores the session, refreshing it if it has
            // expired. No token, or a false flag, logs out without clearing data.
            if (UserAuthToken?.StayLoggedIn == true)
            {
                await GetAccessToken();
            }
            else
            {
                LogOut();
            }
        }
    }
}
