/*
 * Drives the sign-in screen: bound commands start login, open the forgot-password page or swap to
 * signup, while Email, PasswordViewModel and RememberMe hold the form input. Init takes an origin
 * and an instant-access flag from a SignupLoginData. Those two values decide where a successful
 * login leads, and they are handed on unchanged when moving to signup or forgot-password.
 * LoginAsync validates the input, calls the authentication service and clears the form on success.
 * HandlePostSuccessLogin then posts the follow-up navigation to the main thread.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using CustomerApp.Common.Interfaces;
using CustomerApp.Common.Models;
using CustomerApp.Common.Models.InstantAccess;
using Xamarin.Forms;

namespace CustomerApp.ViewModels
{
    public class LoginViewModel : BaseViewModel
    {
        /// <summary>
        /// Used only by LoginAsync to request a token with the entered credentials.
        /// </summary>
        readonly IAuthenticationService _AuthenticationService;
        /// <summary>
        /// Consulted only after an onboarding login with instant access, to check whether
        /// identification is already verified.
        /// </summary>
        readonly IInstantAccessService _InstantAccessService;

        private string _email;
        /// <summary>
        /// Origin received through Init. The exact value "Onboarding" changes where a successful
        /// login goes, and the value is forwarded as the origin to the forgot-password page and to
        /// signup.
        /// </summary>
        private string _passedFromViewModel;
        private bool _isOnboardingInstantAccess;
        private PasswordViewModel _passwordViewModel = new PasswordViewModel();
        /// <summary>
        /// Starts true, so Login receives true for the remember flag unless the user clears it.
        /// </summary>
        private bool _rememberMe = true;

        public LoginViewModel(IAuthenticationService authenticationService,
            IInstantAccessService instantAccessService)
        {
            _AuthenticationService = authenticationService;
            _InstantAccessService = instantAccessService ?? throw new ArgumentNullException(nameof(instantAccessService));
            // Each command wraps an async method in an async lambda that Command does not await,
            // so each method handles its own failures.
            LoginCommand = new Command(async () => await LoginAsync());
            ForgotPasswordCommand = new Command(async () => await ExecuteForgotPasswordAsync());
            GoToSignupCommand = new Command(async () => await ExecuteGoToSignupCommand());
        }

        public ICommand LoginCommand { get; }

        public ICommand ForgotPasswordCommand { get; }

        public ICommand GoToSignupCommand { get; }

        public string Email
        {
            get => _email;
            set
            {
                // The ordinal comparison skips the change notification when the text is identical,
                // including null to null.
                if (string.Equals(_email, value, StringComparison.Ordinal))
                    return;

                _email = value;
                RaisePropertyChanged(nameof(Email));
            }
        }

        public string PassedFromViewModel
        {
            get => _passedFromViewModel;
            set
            {
                if (string.Equals(_passedFromViewModel, value, StringComparison.Ordinal))
                    return;

                _passedFromViewModel = value;
                RaisePropertyChanged(nameof(PassedFromViewModel));
            }
        }

        public bool IsOnboardingInstantAccess
        {
            get => _isOnboardingInstantAccess;
            set
            {
                if (_isOnboardingInstantAccess == value)
                    return;

                _isOnboardingInstantAccess = value;
                RaisePropertyChanged(nameof(IsOnboardingInstantAccess));
            }
        }

        /// <summary>
        /// Casts the running Xamarin.Forms application to App so ConfigureLandingPage can be called
        /// after an onboarding login.
        /// </summary>
        private App CurrentApp => (App)Application.Current;

        public PasswordViewModel PasswordViewModel
        {
            get => _passwordViewModel;
            set
            {
                if (Equals(_passwordViewModel, value))
                    return;

                _passwordViewModel = value;
                RaisePropertyChanged(nameof(PasswordViewModel));
            }
        }

        public bool RememberMe
        {
            get => _rememberMe;
            set
            {
                if (_rememberMe == value)
                    return;

                _rememberMe = value;
                RaisePropertyChanged(nameof(RememberMe));
            }
        }

        public override void Init(object initData)
        {
            base.Init(initData);

            // Any other initData, including null, leaves the origin and instant-access flag at
            // their previous values.
            if (!(initData is SignupLoginData data))
                return;

            PassedFromViewModel = data.Origin;
            IsOnboardingInstantAccess = data.IsOnboardingInstantAccess;
        }

        async Task LoginAsync()
        {
            // Checks the untrimmed values, so an email of only spaces passes here and becomes an
            // empty string after the Trim below.
            if (string.IsNullOrEmpty(Email) || string.IsNullOrEmpty(PasswordViewModel.Password))
            {
                await _PopupService.DisplayAlertPopup("Authentication Error", CustomerApp.Resx.AppResources.ButtonOk, "A username and password is required", () => Task.FromResult(false));
                return;
            }

            try
            {
                // The busy flag is set inside try so finally clears it after a success, an error
                // response or an exception.
                SetBusyFlag(true);
                Email = Email.Trim();
                // ConfigureAwait(false) lets the rest of the method resume on any thread, which is
                // why HandlePostSuccessLogin posts its navigation to the main thread.
                var response = await _AuthenticationService.Login(new TokenRequest { UserName = Email, Password = PasswordViewModel.Password }, RememberMe).ConfigureAwait(false);

                // A null response is handled like an error response and shows the retry popup.
                if (response != null && !response.IsError)
                {
                    _Logger.Log("UserLoggedIn");
                    // The form is cleared only after a successful login; on failure the entered
                    // email stays, already trimmed.
                    Email = string.Empty;
                    PasswordViewModel.Password = string.Empty;
                    MessagingService.SendMessage("ShowToastMessage", new ShowToastParams { Message = "Login successful", ToastBackgroundColor = Common.Models.Enums.ToastBackgroundColor.ToastGood });
                    await HandlePostSuccessLogin();
                }
                else
                {
                    await _PopupService.DisplayAlertPopup("Authentication Error", CustomerApp.Resx.AppResources.ButtonOk, "Could not sign in, please try again.", () => Task.FromResult(false));
                }
            }
            catch (Exception e)
            {
                // Exceptions are only logged; no popup is shown for them.
                _Logger.Error("Error logging in", e);
            }
            finally
            {
                SetBusyFlag(false);
            }
        }

        private async Task ExecuteForgotPasswordAsync()
        {
            await _NavigationService.GoToPage<ForgotPasswordViewModel>(PassedFromViewModel, false);
        }

        private async Task HandlePostSuccessLogin()
        {
            // The null check comes first because calling Equals on a null string would throw; the
            // match itself is exact and case-sensitive.
            if (!string.IsNullOrEmpty(PassedFromViewModel) && PassedFromViewModel.Equals("Onboarding"))
            {
                // Example: from onboarding without instant access, or with instant access and
                // verified identification, the app switches to the main stack; with instant access
                // but unverified identification it opens identification verification instead.
                if (!IsOnboardingInstantAccess || _InstantAccessService.HasVerifiedIdentification())
                {
                    _MainThread.BeginInvokeOnMainThread(() =>
                    {
                        // The landing page is configured before the root navigation is replaced
                        // with the main navigation stack.
                        CurrentApp.ConfigureLandingPage();
                        CoreMethods.SwitchOutRootNavigation("MainNavStack");
                    });
                }
                else
                {
                    _MainThread.BeginInvokeOnMainThread(async () => await _NavigationService.GoToPage<VerifyIdentificationInfoViewModel>(new VerifyIdentificationData { IsOnboardingInstantAccess = IsOnboardingInstantAccess }, false));
                }
            }
            else
            {
                // Any other origin, including none, returns to the previous page.
                _MainThread.BeginInvokeOnMainThread(async () => await _NavigationService.GoBack());
            }
        }

        private async Task ExecuteGoToSignupCommand()
        {
            // Hands the current origin and instant-access flag to signup, so both values are kept
            // when moving between the two screens.
            await _NavigationService.SwapToSignup(new SignupLoginData
            {
                Origin = PassedFromViewModel,
                IsOnboardingInstantAccess = IsOnboardingInstantAccess
            });
        }
    }
}
