/*
 * The view model backs a signup popup whose bound properties hold the form fields. SignupCommand
 * trims those fields and validates them in a fixed order. It then either closes the popup and
 * hands SignupHelper to an agent instant-access popup, or calls SignupHelper directly.
 * SignupHelper sends a signup request, logs in with the same email and password, clears the form,
 * and on the main thread closes the popup and opens the email-confirmation page. Init sets the
 * onboarding flags from SignupLoginData, and IsOnboarding later picks the navigation argument.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using AsyncAwaitBestPractices.MVVM;
using CustomerApp.Common.Interfaces;
using CustomerApp.Common.Models;
using CustomerApp.Helpers;
using CustomerApp.Pages;

namespace CustomerApp.ViewModels
{
    public class SignupModalViewModel : BaseViewModel
    {
        /// <summary>
        /// Used for both the signup call and the follow-up login; the constructor throws
        /// ArgumentNullException when it is null.
        /// </summary>
        private readonly IAuthenticationService _authenticationService;
        
        private string _agentId;
        private string _email;
        private string _errorMessage;
        private string _firstName;
        private bool _isAgent;
        private bool _isOnboarding;
        private bool _isOnboardingInstantAccess;
        private string _lastName;
        private PasswordViewModel _passwordViewModel;
        private string _phoneNumber;
        /// <summary>
        /// Starts true, is restored to true by InvalidateInputs, and is passed to Login as its
        /// second argument.
        /// </summary>
        private bool _rememberMe = true;

        public SignupModalViewModel(IAuthenticationService authenticationService)
        {
            _authenticationService = authenticationService ?? throw new ArgumentNullException(nameof(authenticationService));
            SignupCommand = new AsyncCommand(SignupAsync);
            CloseModalCommand = new AsyncCommand(CloseModalAsync);
            // Closing this popup is awaited before the login popup is requested, so the two steps
            // run one after the other.
            SignInHereCommand = new AsyncCommand(async () =>
            {
                await CloseModalAsync();
                await SignInHereAsync();
            });
            PasswordViewModel = new PasswordViewModel();
        }
        
        public string AgentId
        {
            get { return _agentId; }
            set
            {
                // The string setters compare ordinally and return early when nothing changed, so
                // trimming an already-trimmed value raises no PropertyChanged.
                if (string.Equals(_agentId, value, StringComparison.Ordinal)) return;
                _agentId = value;
                RaisePropertyChanged();
            }
        }

        public string Email
        {
            get { return _email; }
            set
            {
                if (string.Equals(_email, value, StringComparison.Ordinal)) return;
                _email = value;
                RaisePropertyChanged();
            }
        }

        public string ErrorMessage
        {
            get { return _errorMessage; }
            set
            {
                if (string.Equals(_errorMessage, value, StringComparison.Ordinal)) return;
                _errorMessage = value;
                RaisePropertyChanged();
            }
        }

        public string FirstName
        {
            get { return _firstName; }
            set
            {
                if (string.Equals(_firstName, value, StringComparison.Ordinal)) return;
                _firstName = value;
                RaisePropertyChanged();
            }
        }
        
        public bool IsAgent
        {
            get { return _isAgent; }
            set
            {
                if (_isAgent == value) return;
                _isAgent = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// A missing token gives false through the null-conditional and the ?? fallback.
        /// </summary>
        public bool IsAlreadyLoggedIn => _Preferences.AuthToken?.IsAuthenticated ?? false;

        public bool IsOnboarding
        {
            get { return _isOnboarding; }
            set
            {
                if (_isOnboarding == value) return;
                _isOnboarding = value;
                RaisePropertyChanged();
            }
        }
        
        public bool IsOnboardingInstantAccess
        {
            get { return _isOnboardingInstantAccess; }
            set
            {
                if (_isOnboardingInstantAccess == value) return;
                _isOnboardingInstantAccess = value;
                RaisePropertyChanged();
            }
        }

        public string LastName
        {
            get { return _lastName; }
            set
            {
                if (string.Equals(_lastName, value, StringComparison.Ordinal)) return;
                _lastName = value;
                RaisePropertyChanged();
            }
        }

        public PasswordViewModel PasswordViewModel
        {
            get { return _passwordViewModel; }
            set
            {
                // Equals(object, object) is reference equality unless PasswordViewModel overrides
                // Equals.
                if (Equals(_passwordViewModel, value)) return;
                _passwordViewModel = value;
                RaisePropertyChanged();
            }
        }

        public string PhoneNumber
        {
            get { return _phoneNumber; }
            set
            {
                if (string.Equals(_phoneNumber, value, StringComparison.Ordinal)) return;
                _phoneNumber = value;
                RaisePropertyChanged();
            }
        }

        public bool RememberMe
        {
            get { return _rememberMe; }
            set
            {
                if (_rememberMe == value) return;
                _rememberMe = value;
                RaisePropertyChanged();
            }
        }

        public override void Init(object initData)
        {
            base.Init(initData);

            // Any other initData, including null, leaves IsOnboarding and
            // IsOnboardingInstantAccess at their current values.
            if (!(initData is SignupLoginData signupData)) return;

            // The comparison ignores case, so an Origin of "onboarding" also matches, and a null
            // Origin gives false.
            IsOnboarding = "Onboarding".Equals(signupData.Origin, StringComparison.InvariantCultureIgnoreCase);
            IsOnboardingInstantAccess = signupData.IsOnboardingInstantAccess;
        }
        public IAsyncCommand SignupCommand { get; }

        public IAsyncCommand SignInHereCommand { get; }

        public IAsyncCommand CloseModalCommand { get; }

        /// <summary>
        /// Returns the first failing rule's message, or an empty string when every check passes.
        /// With a blank first name and a bad email, only "Please enter a First Name" is returned.
        /// </summary>
        public string ValidateSignup()
        {
            if (string.IsNullOrWhiteSpace(FirstName))
            {
                return "Please enter a First Name";
            }

            if (string.IsNullOrWhiteSpace(LastName))
            {
                return "Please enter a Last Name";
            }

            if (string.IsNullOrWhiteSpace(PhoneNumber))
            {
                return "Please enter a phone number";
            }

            // The presence check runs first, so a blank phone number gets its own message rather
            // than the format message.
            if (!Common.Helpers.StringHelper.IsValidPhoneNumber(PhoneNumber))
            {
                return "Please enter a valid phone number";
            }

            if (string.IsNullOrWhiteSpace(Email))
            {
                return "Please enter an email address";
            }

            if (!Common.Helpers.StringHelper.IsValidEmailAddress(Email))
            {
                return "Please enter a valid email address";
            }

            if (string.IsNullOrWhiteSpace(PasswordViewModel.Password))
            {
                return "Please enter a password";
            }

            // Password rules are checked only while PasswordViewModel.IsEmailValid is false.
            // IsValidPassword returns a message, and a null or whitespace result counts as a pass.
            if (!PasswordViewModel.IsEmailValid)
            {
                var msg = Common.Helpers.StringHelper.IsValidPassword(PasswordViewModel.Password);
                if (!string.IsNullOrWhiteSpace(msg))
                {
                    return msg;
                }
            }

            // SignupAsync treats this empty result as success through string.IsNullOrEmpty.
            return string.Empty;
        }

        private async Task CloseModalAsync()
        {
            await _PopupService.ClosePopup();
        }

        private void InvalidateInputs()
        {
            // SignupHelper calls this after an await with ConfigureAwait(false), which may resume
            // off the UI thread, so the bound setters are marshalled through RunOnUi.
            RunOnUi(() =>
            {
                FirstName = string.Empty;
                LastName = string.Empty;
                Email = string.Empty;
                PhoneNumber = string.Empty;
                PasswordViewModel.ResetAll();
                IsAgent = false;
                AgentId = string.Empty;
                RememberMe = true;
            });
        }

        private async Task SignInHereAsync()
        {
            await _PopupService.ShowPopupModalAsync<LoginModalPage, LoginModalViewModel>();
        }

        private async Task SignupAsync()
        {
            // Trimming first means validation and the signup request both see the trimmed values,
            // and the bound fields show them too.
            TrimSignupInputs();
            var errorMsg = ValidateSignup();

            if (!string.IsNullOrEmpty(errorMsg))
            {
                ErrorMessage = errorMsg;
                return;
            }

            // The agent path closes this popup before showing the agent popup. When SignupHelper
            // runs as that popup's callback, it reads this instance's properties at that time.
            if (IsAgent)
            {
                await CloseModalAsync();
                await _PopupService.DisplayAgentInstantAccessModalPopup(false, SignupHelper);
                return;
            }

            await SignupHelper();
        }

        private async Task SignupHelper()
        {
            // Clears any earlier message before a new attempt.
            ErrorMessage = string.Empty;

            try
            {
                // The finally block clears the busy flag on every exit, including the early
                // returns after a signup error or a failed login.
                SetBusyFlag(true, "Creating Account");
                
                var signupResponse = await _authenticationService.Signup(new SignupRequest
                {
                    FirstName = FirstName,
                    LastName = LastName,
                    Email = Email,
                    Password = PasswordViewModel.Password,
                    IsAgent = IsAgent,
                    AgentId = AgentId,
                    PhoneNumber = PhoneNumber,
                    SendEmailConfirmation = false,
                    SendPhoneNumberConfirmation = false,
                    ConfirmEmailSuccessUrl = ApiHelper.EmailSuccessUrl,
                    ConfirmEmailFailureUrl = ApiHelper.EmailFailureUrl
                });

                if (signupResponse.IsError)
                {
                    // Each error description is joined with ". ", so descriptions "A" and "B"
                    // become "A. B". When the response data is null or empty, the single generic
                    // message is shown instead.
                    var errors = signupResponse.SignupResponseData != null && signupResponse.SignupResponseData.Any()
                        ? signupResponse.SignupResponseData.Select(x => x.Description).ToArray()
                        : new[] { "There was a problem signing up, please try again." };

                    ErrorMessage = string.Join(". ", errors);

                    return;
                }

                // ConfigureAwait(false) lets the lines after this one run off the UI thread. That
                // is why the form reset goes through RunOnUi and navigation goes through
                // BeginInvokeOnMainThread.
                var tokenResponse = await _authenticationService.Login(
                    new TokenRequest { UserName = Email, Password = PasswordViewModel.Password },
                    RememberMe).ConfigureAwait(false);

                // A null or failed login returns without setting ErrorMessage and without clearing
                // the form.
                if (tokenResponse == null || tokenResponse.IsError) return;

                // The trimmed email is recorded as the event's only property.
                _Logger.Log("UserSignedUp", new System.Collections.Generic.Dictionary<string, string> { { "email", Email } });

                InvalidateInputs();

                // IsOnboarding is read when the lambda runs. InvalidateInputs does not reset it,
                // so it still holds the value Init set.
                _MainThread.BeginInvokeOnMainThread(async () =>
                {
                    await CloseModalAsync();
                    // Passes "Onboarding" when the popup was opened from onboarding and null
                    // otherwise.
                    await _NavigationService.GoToPage<ConfirmEmailViewModel>(IsOnboarding ? "Onboarding" : null, false);
                });
            }
            catch (Exception ex)
            {
                // Exceptions from the signup call, the login or the logging all end here with the
                // same generic message. The busy flag is still cleared by the finally block.
                _Logger.Error("Unable to signup", ex);
                ErrorMessage = "We had trouble completing the sign up process";
            }
            finally
            {
                SetBusyFlag(false);
            }
        }

        /// <summary>
        /// The null-conditional keeps a null field null, and ValidateSignup then reports it as
        /// missing.
        /// </summary>
        private void TrimSignupInputs()
        {
            FirstName = FirstName?.Trim();
            LastName = LastName?.Trim();
            PhoneNumber = PhoneNumber?.Trim();
            Email = Email?.Trim();
        }
    }
}
