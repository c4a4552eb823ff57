/*
 * Drives the confirm-email screen. It asks the authentication service to send a confirmation
 * email, reports the result in alert popups, and then either finishes onboarding or navigates
 * back. Init sets IsOnboarding from the init data, and that flag decides what follows: outside
 * onboarding the email is sent each time the view appears, while Done and the already-confirmed
 * case each branch on it. An API error whose body is exactly the already-confirmed text is passed
 * to HandleSendConfirmationApiError, which marks the email confirmed instead of reporting a
 * failure.
 */
using CustomerApp.Common;
using CustomerApp.Common.Interfaces;
using CustomerApp.Common.Models;
using CustomerApp.Resx;
using Concrete.Mobile.Logging.Abstractions;
using Refit;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace CustomerApp.ViewModels
{
    public class ConfirmEmailViewModel : BaseViewModel
    {
        #region Constructors

        public ConfirmEmailViewModel(IAuthenticationService authenticationService)
        {
            // A null service throws here, which is why later calls use it without checking.
            _AuthenticationService = authenticationService ?? throw new ArgumentNullException(nameof(authenticationService));

            // Each async method is wrapped in a Command lambda, so the UI does not wait for it to
            // finish.
            DoneCommand = new Command(async () => await ExecuteDoneCommandAsync());

            NotYourEmailCommand = new Command(async () => await ExecuteNotYourEmailCommandAsync());

            CantFindEmailCommand = new Command(async () => await SendConfirmationEmail());
        }

        /// <summary>
        /// Read from preferences on every get, so UserInfo must already be set there when this is
        /// bound.
        /// </summary>
        public string EmailAddress => _Preferences.UserInfo.Email;

        public bool IsOnboarding
        {
            get => _isOnboarding;
            set
            {
                if (_isOnboarding == value)
                    return;
                _isOnboarding = value;
                RaisePropertyChanged();
            }
        }

        public UserInfo UserInfo
        {
            get => _userInfo;
            set
            {
                if (Equals(_userInfo, value))
                    return;
                _userInfo = value;
                RaisePropertyChanged();
            }
        }

        #endregion

        #region Methods

        public override void Init(object initData)
        {
            base.Init(initData);

            // Reset before initData is read so a reused instance does not keep its old value. A
            // bool is taken as it is; a string counts only when it is exactly "Onboarding"
            // (ordinal, case-sensitive); anything else leaves the flag false.
            IsOnboarding = false;

            if (initData is bool param)
            {
                IsOnboarding = param;
            }
            else if (initData is string source)
            {
                IsOnboarding = source.Equals("Onboarding");
            }
        }

        /// <summary>
        /// Handle messages from the endpoint for the "send confirmation email" call
        /// There is dependency on the text the API sends back - wish this was better or more generic
        /// </summary>
        public async Task HandleSendConfirmationApiError(string content)
        {
            // Null, empty or any other text is ignored without a message.
            if (!string.IsNullOrEmpty(content))
            {
                const string already_confirmed = "Email is already confirmed"; // Note: we depend on the text coming back from the API, wish we didn't

                if (content.Equals(already_confirmed))
                {
                    _Logger.Log("Email address already confirmed. Updating model.");
                    // The service is told the email is confirmed before the alert is shown, so the
                    // stored state is updated even if the popup fails.
                    _AuthenticationService.SetEmailConfirmed();
                    await _PopupService.DisplayAlertPopup(AppResources.TitleUhOh, AppResources.ButtonOk,
                     "Whoops - your email address has already been confirmed!", () => Task.FromResult(false));

                    // During onboarding the landing page is rebuilt through App on the main
                    // thread; otherwise the screen is popped.
                    if (IsOnboarding)
                    {
                        _MainThread.BeginInvokeOnMainThread(() => { ( (App) Application.Current).ConfigureLandingPage(); });
                    }
                    else
                    {
                        await _NavigationService.GoBack(false);
                    }
                }
            }
        }

        protected override void ViewIsAppearing(object sender, EventArgs e)
        {
            // Outside onboarding the email is sent in the background every time the view appears,
            // and this starts before base.ViewIsAppearing attaches the position handler.
            if (!IsOnboarding)
            {
                Task.Run(async () =>
                {
                    await SendConfirmationEmail();
                });
            }

            base.ViewIsAppearing(sender, e);
        }

        #endregion

        #region Properties

        public ICommand DoneCommand
        {
            get => _doneCommand;
            set
            {
                if (Equals(_doneCommand, value))
                {
                    return;
                }
                _doneCommand = value;
                RaisePropertyChanged();
            }
        }
        public ICommand NotYourEmailCommand
        {
            get => _notYourEmailCommand;
            set
            {
                if (Equals(_notYourEmailCommand, value))
                {
                    return;
                }

                _notYourEmailCommand = value;
                RaisePropertyChanged();
            }
        }
        public ICommand CantFindEmailCommand
        {
            get => _cantFindEmailCommand;
            set
            {
                if (Equals(_cantFindEmailCommand, value))
                {
                    return;
                }

                _cantFindEmailCommand = value;
                RaisePropertyChanged();
            }
        }

        #endregion

        #region Implementation

        private readonly IAuthenticationService _AuthenticationService;
        private ICommand _cantFindEmailCommand;

        private ICommand _doneCommand;
        private bool _isOnboarding;

        private ICommand _notYourEmailCommand;
        private UserInfo _userInfo;

        private async Task ExecuteDoneCommandAsync()
        {
            if (IsOnboarding)
            {
                _Preferences.HasStarted = true; //means user has reached "start" and is now using the app as a normal customer
                    
                // Onboarding ends by sending the "ConfigureLandingPage" message from the main
                // thread, whereas HandleSendConfirmationApiError calls App directly.
                _MainThread.BeginInvokeOnMainThread(
                    () =>
                    {
                        MessagingService.SendMessage("ConfigureLandingPage");
                    });
            }
            else
            {
                await _NavigationService.GoBack(false);
            }
        }

        private async Task ExecuteNotYourEmailCommandAsync()
        {
            await _NavigationService.GoToPage<SignupModalViewModel>();
        }

        private async Task SendConfirmationEmail()
        {
            try
            {
                var message = await _AuthenticationService.SendEmailConfirmationAsync();
                // A non-empty message from the service counts as a failure and gets the generic
                // text; a null or empty message means the email was sent.
                if (!string.IsNullOrEmpty(message))
                {
                    await _PopupService.DisplayAlertPopup(AppResources.TitleUhOh, AppResources.ButtonOk,
                        "We had trouble sending the confirmation email.  Please try again later",
                        () => Task.FromResult(false));

                    return;
                }

                await _PopupService.DisplayAlertPopup(AppResources.TitleSuccess, AppResources.ButtonOk,
                    "Email sent! Check your inbox for the message.", () => Task.FromResult(false));
            }
            catch (ApiException apiException)
            {
                // The API error body is read as a string. The already-confirmed text is handed to
                // HandleSendConfirmationApiError; any other API error is logged and shown with the
                // generic failure text.
                string content = null;
                try
                {
                    content = await apiException.GetContentAsAsync<string>();
                }
                catch (Exception)
                {
                    // A body that is not a JSON string is treated like any other API error.
                }

                // This literal must match the constant in HandleSendConfirmationApiError, which
                // compares the text again and does nothing when they differ.
                if (content == "Email is already confirmed")
                {
                    await HandleSendConfirmationApiError(content);
                    return;
                }

                _Logger.Error("Error sending confirmation email", apiException);
                await _PopupService.DisplayAlertPopup(AppResources.TitleUhOh, AppResources.ButtonOk,
                    "We had trouble sending the confirmation email.  Please try again later",
                    () => Task.FromResult(false));
            }
            catch (Exception e)
            {
                // Any other exception is logged and shown with the same generic failure text.
                _Logger.Error("Error sending confirmation email", e);
                await _PopupService.DisplayAlertPopup(AppResources.TitleUhOh, AppResources.ButtonOk,
                    "We had trouble sending the confirmation email.  Please try again later",
                    () => Task.FromResult(false));
            }
        }

        #endregion
    }
}
