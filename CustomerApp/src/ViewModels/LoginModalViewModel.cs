/*
 * Drives a login popup: it checks that an email and password were entered, sends them to the
 * authentication service, and on success closes the popup and follows up based on what Init
 * stored. Init keeps a context value: signup data, a listing summary, or a calling view model
 * name. After a successful login, LoginAsync reads these to save a favorite, reset onboarding
 * buttons, or reload account items. The forgot-password and signup commands close this popup
 * before opening the next one. Each property setter raises a change notification only when the
 * value differs.
 */
using System;
using System.Threading.Tasks;
using AsyncAwaitBestPractices.MVVM;
using CustomerApp.Common.Extensions;
using CustomerApp.Common.Interfaces;
using CustomerApp.Common.Models;
using CustomerApp.Common.Models.Enums;
using CustomerApp.Common.Models.Listings;
using CustomerApp.Resx;
using Xamarin.Forms;

namespace CustomerApp.ViewModels
{
    public class LoginModalViewModel : BaseViewModel
    {
        #region FIELDS

        private readonly IAuthenticationService _authenticationService;
        private readonly IFavorites _favorites;
        private EventHandler _actionOnComplete;
        private string _email;
        private string _loginErrorMessage;
        /// <summary>
        /// Created up front so LoginAsync can read PasswordViewModel.Password without a null check.
        /// </summary>
        private PasswordViewModel _passwordViewModel = new PasswordViewModel();
        /// <summary>
        /// Defaults to true and is passed to the authentication service alongside the token
        /// request.
        /// </summary>
        private bool _rememberMe = true;

        #endregion

        public LoginModalViewModel(IAuthenticationService authenticationService, IFavorites favorites)
        {
            _authenticationService = authenticationService ?? throw new ArgumentNullException(nameof(authenticationService));
            _favorites = favorites ?? throw new ArgumentNullException(nameof(favorites));
            CloseLoginModalCommand = new AsyncCommand(CloseModalAsync);
            LoginCommand = new AsyncCommand(LoginAsync);
            // The close is awaited before the forgot-password popup is shown, so the two popups
            // are never opened together.
            ForgotPasswordCommand = new AsyncCommand(async () =>
            {
                await CloseModalAsync();
                await ShowForgotPasswordModalPageAsync();
            });

            // Same close-then-open order as the forgot-password command, but it leads to the
            // signup popup.
            GoToSignupCommand = new AsyncCommand(async () =>
            {
                await CloseModalAsync();
                await ShowSignupModalPageAsync();
            });
        }

        #region PROPERTIES

        public EventHandler ActionOnComplete
        {
            get => _actionOnComplete;

            set
            {
                if (Equals(_actionOnComplete, value)) return;
                _actionOnComplete = value;
                RaisePropertyChanged();
            }
        }

        public string Email
        {
            get => _email;

            set
            {
                if (string.Equals(_email, value, StringComparison.Ordinal)) return;
                _email = value;
                RaisePropertyChanged();
            }
        }

        public string LoginErrorMessage
        {
            get => _loginErrorMessage;

            set
            {
                if (string.Equals(_loginErrorMessage, value, StringComparison.Ordinal)) return;
                _loginErrorMessage = value;
                RaisePropertyChanged();
            }
        }

        public PasswordViewModel PasswordViewModel
        {
            get => _passwordViewModel;

            set
            {
                if (Equals(_passwordViewModel, value)) return;
                _passwordViewModel = value;
                RaisePropertyChanged();
            }
        }

        public bool RememberMe
        {
            get => _rememberMe;

            set
            {
                if (_rememberMe == value) return;
                _rememberMe = value;
                RaisePropertyChanged();
            }
        }

        private ListingSummary __listingSummary;

        /// <summary>
        /// Set by Init when it receives a ListingSummary; a non-null value makes a successful login
        /// continue into HandleFavoriteRequestAfterLoginAsync.
        /// </summary>
        internal ListingSummary _listingSummary
        {
            get => __listingSummary;

            set
            {
                if (Equals(__listingSummary, value)) return;
                __listingSummary = value;
                RaisePropertyChanged();
            }
        }

        private string __callingViewModel;

        /// <summary>
        /// Only its presence matters: LoginAsync checks it is non-empty to request a reload of
        /// account items.
        /// </summary>
        private string _callingViewModel
        {
            get => __callingViewModel;

            set
            {
                if (string.Equals(__callingViewModel, value, StringComparison.Ordinal)) return;
                __callingViewModel = value;
                RaisePropertyChanged();
            }
        }

        private SignupLoginData __signupData;

        private SignupLoginData _signupData
        {
            get => __signupData;

            set
            {
                if (Equals(__signupData, value)) return;
                __signupData = value;
                RaisePropertyChanged();
            }
        }

        #endregion

        #region COMMANDS

        public IAsyncCommand LoginCommand { get; }
        public IAsyncCommand ForgotPasswordCommand { get; }
        public IAsyncCommand GoToSignupCommand { get; }
        public IAsyncCommand CloseLoginModalCommand { get; }

        #endregion

        #region METHODS

        public override void Init(object initData)
        {
            base.Init(initData);
            // Dispatches on the runtime type, so each call sets at most one of the three context
            // fields. Null or any other type changes nothing, and fields set by earlier calls are
            // not cleared.
            switch (initData)
            {
                case SignupLoginData signupData:
                    _signupData = signupData;
                    break;
                case ListingSummary listingSummary:
                    _listingSummary = listingSummary;
                    break;
                case string callingViewModel:
                    _callingViewModel = callingViewModel;
                    break;
            }
        }

        internal async Task HandleFavoriteRequestAfterLoginAsync()
        {
            // Checks whether the listing is already saved in the cloud. An IsNull result leads to
            // saving it now; otherwise the existing saved-home response is shown as is.
            var isFavoriteInCloud = await _favorites.CheckIfListingIsFavoriteInCloudAsync(_listingSummary);
            if (isFavoriteInCloud.IsNull())
            {
                // The busy indicator covers only the save call.
                SetBusyFlag(true, AppResources.SavingHomeLoadingMessage);
                var savedSuccessfully = await _favorites.SaveFavorite(_listingSummary, true, nameof(LoginModalViewModel));
                SetBusyFlag(false);
                // When the save reports failure, no modal is shown and the method simply returns.
                if (savedSuccessfully)
                    await ShowAddSavedHomeModalPageAsync(_listingSummary, nameof(LoginModalViewModel));
            }
            else
                await ShowAddSavedHomeModalPageAsync(new AddSavedHomeUserRequest
                {
                    ListingId = isFavoriteInCloud.ListingId,
                    SavedFromViewModel = nameof(LoginModalViewModel),
                    SavedHomeResponse = isFavoriteInCloud
                });
        }

        private async Task CloseModalAsync() => await _PopupService.ClosePopup();

        private async Task LoginAsync()
        {
            // Clears any message from an earlier attempt so it doesn't linger on a retry.
            LoginErrorMessage = string.Empty;

            // Validation runs before the busy flag is set, so this early return needs no reset.
            if (string.IsNullOrEmpty(Email) || string.IsNullOrEmpty(PasswordViewModel.Password))
            {
                LoginErrorMessage = "A username and password is required";
                return;
            }

            SetBusyFlag(true, AppResources.LoggingInLoadingMessage);
            try
            {
                // Writing the trimmed value back updates the bound field too; the check above
                // guarantees Email is not null here.
                Email = Email.Trim();
                // The code after this await resumes on the captured context, which keeps it on
                // the UI thread.
                var loginTokenResponse = await _authenticationService.Login(new TokenRequest
                {
                    UserName = Email,
                    Password = PasswordViewModel.Password
                }, RememberMe);

                // A null response and one flagged IsError both skip this block and end at the
                // generic error message below.
                if (loginTokenResponse != null && !loginTokenResponse.IsError)
                {
                    _Logger.Log("UserLoggedIn");
                    // Clears the entered credentials from the bound properties once login has
                    // succeeded.
                    Email = string.Empty;
                    PasswordViewModel.Password = string.Empty;

                    MessagingService.SendMessage("ShowToastMessage",
                        new ShowToastParams
                        {
                            Message = "Login successful",
                            ToastBackgroundColor = Common.Models.Enums.ToastBackgroundColor.Success
                        });
                    // The login popup is closed before any follow-up, so a saved-home modal opens
                    // after this popup is gone.
                    await CloseModalAsync();

                    // These three follow-ups are independent checks; more than one runs if Init
                    // set more than one context field.
                    if (_listingSummary.IsNotNull())
                        await HandleFavoriteRequestAfterLoginAsync();

                    if (_signupData.IsNotNull())
                        MessagingService.SendMessage("Reset Buttons on OnboardingPage");

                    if (_callingViewModel.IsNotNullOrEmpty())
                        MessagingService.SendMessage("Reload items on Account Overview Page");

                    // The cast makes BaseViewModel the sender type, since MessagingCenter only
                    // delivers to subscribers registered for that exact sender type.
                    MessagingCenter.Send((BaseViewModel) this, "UserHasLoggedIn");
                    // Returning skips the error message below; the finally block still clears the
                    // busy flag.
                    return;
                }

                LoginErrorMessage = AppResources.LoginUsernamePasswordErrorMessage;
            }
            catch (Exception e)
            {
                // Exceptions are only logged, so LoginErrorMessage stays empty from the reset at
                // the start.
                _Logger.Error("Error logging in", e);
            }
            finally
            {
                // Runs on every path after the busy flag was set, including the successful return
                // and caught exceptions.
                SetBusyFlag(false);
            }
        }

        #endregion
    }
}
