/*
 * Drives a forgot-password modal: the view binds Email and ErrorMessage and runs three async
 * commands built in the constructor. A reset request checks the email locally, then sends it with
 * a reset link to the authentication service while the busy flag is set. Success closes the popup
 * and shows a confirmation alert; a false result or any exception keeps the popup open with an
 * error message. Sign-in closes this popup and opens the login modal.
 */
using System;
using System.Threading.Tasks;
using AsyncAwaitBestPractices.MVVM;
using CustomerApp.Common.Interfaces;
using CustomerApp.Common.Helpers;
using CustomerApp.Resx;
using CustomerApp.Helpers;
using CustomerApp.Common.Models;

namespace CustomerApp.ViewModels
{
    public class ForgotPasswordModalViewModel : BaseViewModel
    {
        private readonly IAuthenticationService _authenticationService;
        private string _email;
        private string _errorMessage;

        public ForgotPasswordModalViewModel(IAuthenticationService authenticationService)
        {
            // A null service fails at construction rather than later, when a command runs.
            _authenticationService = authenticationService ?? throw new ArgumentNullException(nameof(authenticationService));
            CloseModalCommand = new AsyncCommand(CloseModalAsync);
            RequestPasswordResetCommand = new AsyncCommand(RequestPasswordResetCommandAsync);
            SignInHereCommand = new AsyncCommand(SignInHereAsync);
        }
        public string Email
        {
            get => _email;
            set
            {
                // Skips the change notification when the value is identical, so repeated binding
                // writes do not re-raise it.
                if (string.Equals(_email, value, StringComparison.Ordinal))
                    return;

                _email = value;
                RaisePropertyChanged();
            }
        }

        public string ErrorMessage
        {
            get => _errorMessage;
            set
            {
                if (string.Equals(_errorMessage, value, StringComparison.Ordinal))
                    return;

                _errorMessage = value;
                RaisePropertyChanged();
            }
        }

        private async Task CloseModalAsync() => await _PopupService.ClosePopup();
        private async Task RequestPasswordResetCommandAsync()
        {
            // Simple validation methods
            if (!StringHelper.IsValidEmailAddress(Email))
            {
                // Display message
                ErrorMessage = AppResources.MessageValidationEmailAddressInvalid;
            }
            else
            {
                // Set before the call and cleared in finally, so the busy state is reset even when
                // the request throws.
                SetBusyFlag(true);
                // Starts false, so a thrown exception falls through to the same error message as a
                // false reply.
                var result = false;
                try
                {
                    result = await _authenticationService.ForgotPasswordAsync(new ForgotPasswordRequest
                    {
                        Email = this.Email,
                        LinkUrl = ApiHelper.EmailResetPassword
                    });
                }
                catch (Exception ex)
                {
                    _Logger.Error("An error occured while attempting to send a ForgotPasswordAsync request", ex);
                }
                finally
                {
                    SetBusyFlag(false);
                }

                if (result)
                {
                    // The modal is closed first, so the success alert is not shown over the reset
                    // form.
                    await CloseModalAsync();
                    await _PopupService.DisplayAlertPopup(AppResources.TitleSuccess, AppResources.ButtonOk, $"Please check your {Email} email account for further instructions", new Func<Task<bool>>(() => { return Task.FromResult(false); }));
                }
                else
                {
                    ErrorMessage = "We had trouble resetting your password.";
                }
            }
        }

        private async Task SignInHereAsync()
        {
            await _PopupService.ClosePopup();
            // Called only after this popup has closed.
            await ShowLoginModalPageAsync(null);
        }

        public IAsyncCommand RequestPasswordResetCommand { get; }
        public IAsyncCommand CloseModalCommand { get; }
        public IAsyncCommand SignInHereCommand { get; }
    }
}
