/*
 * Drives the password reset screen reached from a reset link. InitAsync takes a
 * ChangePasswordRequest carrying an email and a code. If either is missing, it resends the reset
 * email when the email is present or otherwise shows an error. The update command checks the
 * entered password and then calls ResetPasswordAsync with email, code and new password; success
 * and failure both leave through the deep-link navigation handler. An API error whose body lists
 * an InvalidToken code is treated as an already-used link, and the user is offered a fresh reset
 * email via HandleResetLinkAlreadyUsed. Cancelling asks for confirmation before the same exit.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using CustomerApp.Common.Helpers;
using CustomerApp.Common.Interfaces;
using CustomerApp.Common.Models;
using CustomerApp.Common.Models.Responses;
using CustomerApp.Helpers;
using FormsToolkit;
using Refit;
using Xamarin.Forms;

namespace CustomerApp.ViewModels
{
    public class ResetPasswordViewModel : BaseViewModel
    {
        private readonly IAuthenticationService _AuthenticationService;
        string _code;
        string _email;
        /// <summary>
        /// Holds the password the user types, and starts non-null so ExecuteUpdatePasswordAsync can
        /// read Password directly.
        /// </summary>
        PasswordViewModel _passwordViewModel = new PasswordViewModel();

        public ResetPasswordViewModel(IAuthenticationService authenticationService)
        {
            _AuthenticationService = authenticationService ?? throw new ArgumentNullException(nameof(authenticationService));

            UpdatePasswordCommand = new Command(async () => await ExecuteUpdatePasswordAsync());
            CancelResetPasswordCommand = new Command(async () => await ExecuteCancelResetPasswordCommand());
        }

        public ICommand UpdatePasswordCommand { get; }
        
        public ICommand CancelResetPasswordCommand { get; }

        public PasswordViewModel PasswordViewModel
        {
            get => _passwordViewModel;
            set
            {
                if (Equals(_passwordViewModel, value))
                    return;

                _passwordViewModel = value;

                RaisePropertyChanged();
            }
        }

        public string Code
        {
            get => _code;
            set
            {
                if (string.Equals(_code, value, StringComparison.Ordinal))
                    return;

                _code = value;

                RaisePropertyChanged();
            }
        }

        public string Email
        {
            get => _email;
            set
            {
                if (string.Equals(_email, value, StringComparison.Ordinal))
                    return;

                _email = value;

                RaisePropertyChanged();
            }
        }

        public override async Task InitAsync(object initData)
        {
            await base.InitAsync(initData);

            // Init data of any other type, including null, leaves Code and Email unset.
            if (initData is ChangePasswordRequest changePasswordRequestData)
            {
                if (string.IsNullOrEmpty(changePasswordRequestData.Email) || string.IsNullOrEmpty(changePasswordRequestData.Code))
                {
                    _Logger.Error("An email or code was empty for an email reset request");

                    // Whitespace-only email counts as absent here, although the outer check caught
                    // only null or empty. Example: email present with an empty code resends the
                    // email, while a blank email with an empty code shows the generic alert.
                    if (!string.IsNullOrWhiteSpace(changePasswordRequestData?.Email))
                    {
                        Email = changePasswordRequestData.Email;
                        // Email is assigned first because HandleMalformedRequest reads the
                        // property, not the request.
                        await HandleMalformedRequest();
                    }
                    else
                        await _PopupService.DisplayAlertPopup(Resx.AppResources.TitleUhOh, Resx.AppResources.ButtonOk, "We had trouble processing the request", () => Task.FromResult(false));
                }
                else
                {
                    Code = changePasswordRequestData.Code;
                    Email = changePasswordRequestData.Email;
                }
            }
        }

        async Task HandleMalformedRequest()
        {
            try
            {
                // When offline it returns silently, with no email sent and no popup.
                if (!ConnectivityWrapper.IsConnected) return;
                
                var response = await _AuthenticationService.ForgotPasswordAsync(new ForgotPasswordRequest
                {
                    Email = Email,
                    LinkUrl = ApiHelper.EmailResetPassword
                });
                
                // The service's boolean picks between the resend notice and the generic error.
                if (response)
                {
                    await _PopupService.DisplayAlertPopup(Resx.AppResources.TitleUhOh, Resx.AppResources.ButtonOk, "Something didn't work quite right there. We have resent the password reset email to your inbox.", () => Task.FromResult(false));
                    return;
                }
                
                await _PopupService.DisplayAlertPopup(Resx.AppResources.TitleUhOh, Resx.AppResources.ButtonOk, "We had trouble processing the request", () => Task.FromResult(false));
            }
            catch (Exception e)
            {
                // Failures are only logged; no popup is shown.
                _Logger.Error("Error occured while attempting to resend the password reset email", e);
            }
        }
        
        async Task ExecuteUpdatePasswordAsync()
        {
            // The empty check comes first so the user gets a specific prompt before validation
            // runs.
            if (string.IsNullOrEmpty(PasswordViewModel.Password))
            {
                await _PopupService.DisplayAlertPopup(Resx.AppResources.TitleUhOh, Resx.AppResources.ButtonOk, "Please enter a password", () => Task.FromResult(false));
                return;
            }

            // IsValidPassword yields text, and any non-empty text is treated as invalid; the user
            // sees only a generic message.
            if (!string.IsNullOrEmpty(PasswordViewModel.Password.IsValidPassword()))
            {
                await _PopupService.DisplayAlertPopup(Resx.AppResources.TitleUhOh, Resx.AppResources.ButtonOk, "Invalid Password", () => Task.FromResult(false));
                return;
            }

            // Set only after the local checks pass; finally clears it on every way out of the try.
            IsBusy = true;
            
            try
            {
                var result = await _AuthenticationService.ResetPasswordAsync(new ChangePasswordRequest
                {
                    Email = Email,
                    Code = Code,
                    NewPassword = PasswordViewModel.Password
                });

                // A null result counts as failure. Either outcome shows a popup and then leaves
                // the screen.
                if (result?.Succeeded == true)
                {
                    await _PopupService.DisplayAlertPopup(Resx.AppResources.TitleSuccess, Resx.AppResources.ButtonOk, "Your password has been changed!", () => Task.FromResult(false));
                    
                    await ExecuteReturnToAppAsync();
                }
                else
                {
                    await _PopupService.DisplayAlertPopup("Password Update Issue", Resx.AppResources.ButtonOk, "We were unable to update your password!", () => Task.FromResult(false));
                    
                    await ExecuteReturnToAppAsync();
                }
             }
            catch (ApiException apiEx)
            {
                ApiResponse apiResponse = null;
                try
                {
                    // Parses the error body; if it can't be read, apiResponse stays null and the
                    // generic failure popup follows.
                    apiResponse = await apiEx.GetContentAsAsync<ApiResponse>();
                }
                catch (Exception contentEx)
                {
                    _Logger.Error("Reset Password Error - unreadable error response", contentEx);
                }

                // Only an unsuccessful response with at least one error coded InvalidToken counts
                // as a reused link; the == true turns a null Errors list into false.
                if (apiResponse != null && !apiResponse.Succeeded && apiResponse.Errors?.Any(x => x.Code == "InvalidToken") == true)
                {
                    _Logger.Error("Reset Password Error - link already used", apiEx);

                    // The popup passes the yes or no choice to HandleResetLinkAlreadyUsed.
                    await _PopupService.DisplayConfirmationPopup("Password Already Reset", "This link was already used to reset your password! Do you want to reset your password again?", Resx.AppResources.ButtonYes, Resx.AppResources.ButtonNo, HandleResetLinkAlreadyUsed);
                }
                else
                {
                    _Logger.Error("Reset Password Error", apiEx);

                    await _PopupService.DisplayAlertPopup("Password Update Issue", Resx.AppResources.ButtonOk, "We were unable to update your password!", () => Task.FromResult(false));
                }
            }
            catch (Exception ex)
            {
                _Logger.Error("Reset Password Error", ex);
                
                await _PopupService.DisplayAlertPopup("Password Update Issue", Resx.AppResources.ButtonOk, "We were unable to update your password!", () => Task.FromResult(false));
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Yes sends a new reset email to Email and tells the user which inbox to check. Either
        /// answer then leaves the screen and returns true.
        /// </summary>
        public async Task<bool> HandleResetLinkAlreadyUsed(bool resetAgain)
        {
            if(resetAgain)
            {
                await _AuthenticationService.ForgotPasswordAsync(new ForgotPasswordRequest
                {
                    Email = Email,
                    LinkUrl = ApiHelper.EmailResetPassword
                });
                await _PopupService.DisplayAlertPopup(Resx.AppResources.TitleSuccess, Resx.AppResources.ButtonOk, "Please check your " + Email + " email account for further instructions", () => Task.FromResult(false));
               
            }
            await ExecuteReturnToAppAsync();

            return true;
        }

        async Task ExecuteCancelResetPasswordCommand()
        {
            // No returns false without navigating; yes leaves through the deep-link handler and
            // returns true.
            await _PopupService.DisplayConfirmationPopup("Are you sure?", "Cancelling now will not reset your password. Are you sure you want to cancel?", Resx.AppResources.ButtonYes, Resx.AppResources.ButtonNo, async value =>
            {
                if (!value) return false;

                await ExecuteReturnToAppAsync();
            
                return true;
            });
        }

        async Task ExecuteReturnToAppAsync()
        {
            // All exits from this screen go through this one navigation call: success, failure,
            // reused link and cancel.
            await _NavigationService.HandleNavigationAfterDeepLinkAsync();
        }
    }
}
