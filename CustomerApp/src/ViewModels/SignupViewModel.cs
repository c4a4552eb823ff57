/*
 * Drives account creation: bound fields hold name, phone, email, password, agent details and
 * RememberMe, and SignupCommand trims and validates them before anything is sent. Agents first see
 * an instant-access modal that is given SignupHelper as its callback; other users run SignupHelper
 * directly. SignupHelper creates the account, logs in with the same credentials and clears the
 * form. On the main thread it then routes to identification verification or email confirmation, or
 * back to login when the automatic login fails. Init sets the onboarding and instant-access flags
 * from a SignupLoginData, and ExecuteGoToLoginCommand hands them back to the login screen.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using CustomerApp.Common.Helpers;
using CustomerApp.Common.Interfaces;
using CustomerApp.Common.Models;
using CustomerApp.Common.Models.InstantAccess;
using CustomerApp.Helpers;

namespace CustomerApp.ViewModels
{
    public class SignupViewModel : BaseViewModel
    {
        readonly IAuthenticationService _AuthenticationService;

        /// <summary>
        /// True when the screen was opened from onboarding; it decides the origin sent to the email
        /// confirmation page and to login.
        /// </summary>
        private bool _isOnboarding;
        private string _email;
        private PasswordViewModel _passwordViewModel;
        private bool _isOnboardingInstantAccess;
        private string _firstName;
        private string _lastName;
        private string _phoneNumber;
        private bool _isAgent;
        private string _agentId;
        /// <summary>
        /// Starts true, is set back to true when the form is cleared, and is passed to the login
        /// that follows account creation.
        /// </summary>
        private bool _rememberMe = true;

        public SignupViewModel(IAuthenticationService authenticationService)
        {
            _AuthenticationService = authenticationService ?? throw new ArgumentNullException(nameof(authenticationService));
            SignupCommand = new Xamarin.Forms.Command(async () => await SignupAsync());
            GoToLoginCommand = new Xamarin.Forms.Command(async () => await ExecuteGoToLoginCommand());

            // Created here so ValidateSignup and SignupHelper can read PasswordViewModel.Password
            // without a null check.
            PasswordViewModel = new PasswordViewModel();
        }

        #region Properties

        public string Email
        {
            get => _email;
            set
            {
                if (string.Equals(_email, value, StringComparison.Ordinal))
                    return;

                _email = value;
                RaisePropertyChanged(nameof(Email));
            }
        }

        public string FirstName
        {
            get => _firstName;
            set
            {
                if (string.Equals(_firstName, value, StringComparison.Ordinal))
                    return;

                _firstName = value;
                RaisePropertyChanged(nameof(FirstName));
            }
        }
        public string LastName
        {
            get => _lastName;
            set
            {
                if (string.Equals(_lastName, value, StringComparison.Ordinal))
                    return;

                _lastName = value;
                RaisePropertyChanged(nameof(LastName));
            }
        }
        public string PhoneNumber
        {
            get => _phoneNumber;
            set
            {
                if (string.Equals(_phoneNumber, value, StringComparison.Ordinal))
                    return;

                _phoneNumber = value;
                RaisePropertyChanged(nameof(PhoneNumber));
            }
        }
        public bool IsAgent
        {
            get => _isAgent;
            set
            {
                if (_isAgent == value)
                    return;

                _isAgent = value;
                RaisePropertyChanged(nameof(IsAgent));
            }
        }
        public string AgentId
        {
            get => _agentId;
            set
            {
                if (string.Equals(_agentId, value, StringComparison.Ordinal))
                    return;

                _agentId = value;
                RaisePropertyChanged(nameof(AgentId));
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

        public bool IsOnboarding
        {
            get => _isOnboarding;
            set
            {
                if (_isOnboarding == value)
                    return;

                _isOnboarding = value;
                RaisePropertyChanged(nameof(IsOnboarding));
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

        #endregion

        #region Commands

        public ICommand SignupCommand { get; }
        public ICommand GoToLoginCommand { get; }

        #endregion

        public override void Init(object initData)
        {
            base.Init(initData);

            if (!(initData is SignupLoginData data))
                return;

            // The match is case-insensitive, so "onboarding" or "ONBOARDING" also sets
            // IsOnboarding; a null origin gives false.
            IsOnboarding = "Onboarding".Equals(data.Origin, StringComparison.InvariantCultureIgnoreCase);
            IsOnboardingInstantAccess = data.IsOnboardingInstantAccess;
        }

        void TrimSignupInputs()
        {
            // The null-conditional trims leave null fields null, and ValidateSignup then reports
            // those fields as missing.
            FirstName = FirstName?.Trim();
            LastName = LastName?.Trim();
            PhoneNumber = PhoneNumber?.Trim();
            Email = Email?.Trim();
        }

        /// <summary>
        /// Returns the message of the first failing rule, or an empty string when every check
        /// passes. Checks run in form order, so a blank first name together with a bad email
        /// returns only the first-name message.
        /// </summary>
        public string ValidateSignup()
        {
            if (string.IsNullOrWhiteSpace(FirstName))
                return "Please enter a First Name";

            if (string.IsNullOrWhiteSpace(LastName))
                return "Please enter a Last Name";

            if (string.IsNullOrWhiteSpace(PhoneNumber))
                return "Please enter a phone number";

            // Reached only when PhoneNumber is non-blank, so the format check never sees null or
            // whitespace.
            if (!PhoneNumber.IsValidPhoneNumber())
                return "Please enter a valid phone number";

            if (string.IsNullOrWhiteSpace(Email))
                return "Please enter an email address";

            if (!Email.IsValidEmailAddress())
                return "Please enter a valid email address";

            if (string.IsNullOrWhiteSpace(PasswordViewModel.Password))
                return "Please enter a password";

            // The password rule check runs only when PasswordViewModel.IsEmailValid is false; any
            // non-blank text returned by StringHelper.IsValidPassword becomes the error.
            if (!PasswordViewModel.IsEmailValid)
            {
                var validPassword = StringHelper.IsValidPassword(PasswordViewModel.Password);

                if (!string.IsNullOrWhiteSpace(validPassword))
                    return validPassword;
            }

            return string.Empty;
        }

        /// <summary>
        /// Goes through RunOnUi because it is called after a login awaited with
        /// ConfigureAwait(false), which may resume off the UI thread. It resets every form field,
        /// including the password view model, to empty or default values.
        /// </summary>
        void InvalidateInputs()
        {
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

        private async Task SignupAsync()
        {
            // Trimming comes before validation, so whitespace-only names, phone or email are
            // rejected as missing, and the trimmed values are the ones sent.
            TrimSignupInputs();

            var error = ValidateSignup();

            if (!string.IsNullOrEmpty(error))
            {
                // A validation error is shown as an error toast and ends the signup before any
                // request is made.
                await _PopupService.DisplayToastNotification(error, "error", 5000);
                return;
            }

            if (IsAgent)
            {
                // Agents see the instant-access modal first, and the modal is given SignupHelper
                // instead of it being called here.
                await _PopupService.DisplayAgentInstantAccessModalPopup(false, SignupHelper);
            }
            else
            {
                await SignupHelper();
            }
        }

        private async Task SignupHelper()
        {
            try
            {
                // The busy flag is set inside try so finally clears it on every path, including
                // the early return after a signup error.
                SetBusyFlag(true);

                var response = await _AuthenticationService.Signup(new SignupRequest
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

                // Only the error flag is checked here; a successful response goes straight on to
                // login.
                if (response.IsError)
                {
                    string[] errors;

                    // Example: the descriptions "Email taken" and "Weak password" are joined into
                    // "Email taken. Weak password"; with no data a single generic message is
                    // shown.
                    if (response.SignupResponseData != null && response.SignupResponseData.Any())
                    {
                        errors = response.SignupResponseData
                            .Select(x => x.Description)
                            .ToArray();
                    }
                    else
                    {
                        errors = new string[] { "There was a problem signing up, please try again." };
                    }

                    await _PopupService.DisplayToastNotification(string.Join(". ", errors), "error", 5000);
                    return;
                }

                // Logs in with the same trimmed email and password just used to create the
                // account, passing RememberMe.
                var loginResponse = await _AuthenticationService.Login(new TokenRequest
                {
                    UserName = Email,
                    Password = PasswordViewModel.Password
                }, RememberMe).ConfigureAwait(false);

                // A null login response counts as a failed login.
                if (loginResponse != null && !loginResponse.IsError)
                {
                    _Logger.Log("UserSignedUp");

                    // Clears the form before navigating; IsOnboarding and
                    // IsOnboardingInstantAccess are not reset, so the navigation below still reads
                    // them.
                    InvalidateInputs();

                    // Navigation is posted to the main thread because the ConfigureAwait(false)
                    // above may leave this code on another thread.
                    _MainThread.BeginInvokeOnMainThread(async () =>
                    {
                        // Instant-access onboarding goes to identification verification. Otherwise
                        // the confirm-email page receives "Onboarding" as its data when the screen
                        // came from onboarding, and null when it did not.
                        if (IsOnboardingInstantAccess)
                            await _NavigationService.GoToPage<VerifyIdentificationInfoViewModel>(new VerifyIdentificationData
                            {
                                IsOnboardingInstantAccess = IsOnboardingInstantAccess
                            });
                        else
                            await _NavigationService.GoToPage<ConfirmEmailViewModel>(IsOnboarding ? "Onboarding" : null);
                    });
                }
                else
                {
                    // The account exists but login did not complete, so the user is sent to log in.
                    _MainThread.BeginInvokeOnMainThread(async () =>
                    {
                        await _PopupService.DisplayToastNotification("Your account was created, but we could not log you in. Please log in.", "error", 5000);
                        // The form is not cleared on this path, and the swap to login carries the
                        // same origin and instant-access flag.
                        await ExecuteGoToLoginCommand();
                    });
                }
            }
            catch (Exception e)
            {
                // Exceptions are logged and a message is shown; the busy flag is still reset
                // in finally.
                _Logger.Error("Unable to signup", e);
                _MainThread.BeginInvokeOnMainThread(async () =>
                    await _PopupService.DisplayToastNotification("There was a problem signing up, please try again.", "error", 5000));
            }
            finally
            {
                SetBusyFlag(false);
            }
        }

        private async Task ExecuteGoToLoginCommand()
        {
            // Sends "Onboarding" as the origin only when IsOnboarding is set; LoginViewModel
            // checks for exactly that value after a successful login.
            await _NavigationService.SwapToLogin(new SignupLoginData
            {
                Origin = IsOnboarding ? "Onboarding" : null,
                IsOnboardingInstantAccess = IsOnboardingInstantAccess
            });
        }
    }
}
