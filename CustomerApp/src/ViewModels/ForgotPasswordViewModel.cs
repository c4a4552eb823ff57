/*
 * Sends a forgot-password request for the entered email and reports the result in alert popups.
 * ExecuteNextCommandAsync validates Email first; invalid input shows an error popup and never
 * calls the service. For a valid address, it sets the busy flag, calls the authentication service
 * with the email and the reset-link URL, then clears the flag before showing the success or
 * failure popup. An exception from the call is logged and treated as a failure.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using CustomerApp.Common.Helpers;
using CustomerApp.Common.Interfaces;
using CustomerApp.Common.Models;
using CustomerApp.Helpers;
using CustomerApp.Resx;
using Xamarin.Forms;

namespace CustomerApp.ViewModels
{
    public class ForgotPasswordViewModel : BaseViewModel
    {
        private readonly IAuthenticationService _AuthenticationService;
        private string _email;
        public ForgotPasswordViewModel(IAuthenticationService authenticationService)
        {
            _AuthenticationService = authenticationService ?? throw new ArgumentNullException(nameof(authenticationService));
            NextCommand = new Command(async () => await ExecuteNextCommandAsync());
        }

        #region Commands
        public ICommand NextCommand { get; }

        #endregion Commands

        #region Properties
        public string Email
        {
            get => _email;
            set
            {
                // Ordinal comparison means a change in letter case alone still counts as a new
                // value and raises PropertyChanged.
                if (String.Equals(_email, value, StringComparison.Ordinal))
                {
                    return;
                }

                _email = value;
                RaisePropertyChanged();
            }
        }


        #endregion Properties

        #region Command Implementations
        private async Task ExecuteNextCommandAsync()
        {
            if (StringHelper.IsValidEmailAddress(Email))
            {
                SetBusyFlag(true);
                // Stays false if the request throws, which routes an exception to the failure
                // popup below.
                bool result = false;
                try
                {
                    result = await _AuthenticationService.ForgotPasswordAsync(new ForgotPasswordRequest
                    {
                        Email = Email,
                        LinkUrl = ApiHelper.EmailResetPassword
                    });
                }
                catch (Exception ex)
                {
                    _Logger.Error("An error occured while attempting to send a ForgotPasswordAsync request", ex);
                }
                finally
                {
                    // Runs whether or not the call threw, so the busy indicator is cleared before
                    // any popup appears.
                    SetBusyFlag(false);
                }

                if (result)
                {
                    // The success text repeats the entered address back to the user.
                    await _PopupService.DisplayAlertPopup(AppResources.TitleSuccess, AppResources.ButtonOk,
                        $"Please check your {Email} email account for further instructions", () =>
                        {
                            // Each popup's callback does no work and just returns false.
                            return Task.FromResult(false);
                        });

                }
                else
                {
                    await _PopupService.DisplayAlertPopup(AppResources.TitleUhOh, AppResources.ButtonOk,
                        $"We had trouble resetting your password.", () =>
                        {
                            return Task.FromResult(false);
                        });
                }
            }
            else
            {
                // Invalid input stops here; the busy flag is never set and no request is sent.
                await _PopupService.DisplayAlertPopup("Invalid Email", AppResources.ButtonOk,
                "Please enter a valid email address.", () =>
                {
                    return Task.FromResult(false);
                });
            }
        }
        #endregion
    }
}
