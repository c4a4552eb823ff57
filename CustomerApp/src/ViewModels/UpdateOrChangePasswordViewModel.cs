/*
 * Lets a signed-in user change their password. InitAsync reads the stored user info and, if no
 * email is found, shows an error popup whose callback navigates back. The update command checks
 * the two bound password fields and shows the first failing message. If both pass, it sends a
 * change request built from the stored email and both passwords, reports success or failure in a
 * popup, and holds the busy flag meanwhile.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using CustomerApp.Common.Helpers;
using CustomerApp.Common.Interfaces;
using CustomerApp.Common.Models;
using CustomerApp.Resx;
using Xamarin.Forms;

namespace CustomerApp.ViewModels
{
    /// <summary>
    /// Update or change password viewmodel
    /// </summary>
    public class UpdateOrChangePasswordViewModel : BaseViewModel
    {
        private readonly IAuthenticationService _AuthenticationService;
        /// <summary>
        /// Set in InitAsync; if it is still null when the command runs, reading Email throws inside
        /// the try and the failure popup is shown.
        /// </summary>
        private UserInfo _UserInfo;

        private ICommand _UpdatePasswordCommand;

        /// <summary>
        /// Created up front so ValidateNewPassword can read Password without a null check.
        /// </summary>
        private PasswordViewModel _currentPasswordViewModel = new PasswordViewModel();
        public PasswordViewModel CurrentPasswordViewModel
        {
            get { return _currentPasswordViewModel; }
            set
            {
                if (object.Equals(_currentPasswordViewModel, value)) return;
                
                _currentPasswordViewModel = value;

                RaisePropertyChanged(nameof(CurrentPasswordViewModel));
            }
        }

        private PasswordViewModel _newPasswordViewModel = new PasswordViewModel();
        public PasswordViewModel NewPasswordViewModel
        {
            get { return _newPasswordViewModel; }
            set
            {
                if (object.Equals(_newPasswordViewModel, value)) return;

                _newPasswordViewModel = value;

                RaisePropertyChanged(nameof(NewPasswordViewModel));
            }
        }

        public ICommand UpdatePasswordCommand
        {
            get { return _UpdatePasswordCommand; }
            set
            {
                if (object.Equals(_UpdatePasswordCommand, value)) return;

                _UpdatePasswordCommand = value;
                RaisePropertyChanged(nameof(UpdatePasswordCommand));
            }
        }

        /// <summary>
        /// Instantiates the update password viewmodel.
        /// </summary>
        /// <param name="authenticationService">The RESTful service to use for updating the password</param>
        /// <exception cref="ArgumentNullException">Any dependencies are null</exception>
        public UpdateOrChangePasswordViewModel(IAuthenticationService authenticationService)
        {
            _AuthenticationService = authenticationService
                ?? throw new ArgumentNullException(nameof(authenticationService));

            UpdatePasswordCommand = new Command(async () => await ExecuteUpdatePasswordCommandAsync());
        }

        /// <summary>
        /// Init the viewmodel
        /// </summary>
        /// <param name="initData">The init view model data</param>
        public override async Task InitAsync(object initData)
        {
            await base.InitAsync(initData);

            // With no preferences, _UserInfo becomes null and the check below treats that like a
            // missing email.
            _UserInfo = _Preferences?.UserInfo;

            if (string.IsNullOrEmpty(_UserInfo?.Email))
            {
                _Logger.Error("Unable to retrieve user info");
                // Navigating back from the OK callback keeps the user from submitting a request
                // with no email.
                await _PopupService.DisplayAlertPopup("Oops!", AppResources.ButtonOk, "We had an issue retrieving existing information.", () => _NavigationService.GoBack());
            }
        }

        /// <summary>
        /// The caller treats a null or empty result as valid; checks run in this order, so an empty
        /// new password is reported before an empty current one, and only the last rule uses
        /// StringHelper.IsValidPassword.
        /// </summary>
        private string ValidateNewPassword()
        {
            if (string.IsNullOrEmpty(NewPasswordViewModel.Password))
                return "New Password cannot be empty";

            if (string.IsNullOrEmpty(CurrentPasswordViewModel.Password))
                return "Current Password cannot be empty";
            
            if (NewPasswordViewModel.Password == CurrentPasswordViewModel.Password)
                return "New Password cannot be the same as the Current Password";

            return StringHelper.IsValidPassword(NewPasswordViewModel.Password);
        }

        /// <summary>
        /// The async command for updating the password
        /// </summary>
        private async Task ExecuteUpdatePasswordCommandAsync()
        {
            string error = ValidateNewPassword();

            if (!string.IsNullOrEmpty(error))
            {
                // The callback only returns a completed task, so the user stays on the page to
                // correct the input.
                await _PopupService.DisplayAlertPopup("Invalid Password", AppResources.ButtonOk, error, () => Task.FromResult(false));
                return;
            }

            // Cleared in finally, so the flag resets whether the request succeeds, fails or
            // throws.
            SetBusyFlag(true, "Updating password");
            try
            {
                var response = await _AuthenticationService.ResetPasswordAsync(new ChangePasswordRequest()
                {
                    Email = _UserInfo.Email,
                    NewPassword = NewPasswordViewModel.Password,
                    OldPassword = CurrentPasswordViewModel.Password
                });

                // Succeeded is nullable, and a null value counts as failure just like false.
                if (response.Succeeded != null && response.Succeeded.Value == true)
                {
                    await _PopupService.DisplayAlertPopup("Success", AppResources.ButtonOk, "Your password has been changed!", () => Task.FromResult(false));
                }
                else
                {
                    await _PopupService.DisplayAlertPopup("Oops!", AppResources.ButtonOk, "We were unable to update your password!", () => Task.FromResult(false));
                }
            }
            catch (Exception ex)
            {
                // Any exception from building or sending the request ends with the same message as
                // a failed response.
                _Logger.Error("Reset Password Error", ex);

                await _PopupService.DisplayAlertPopup("Oops!", AppResources.ButtonOk, "We were unable to update your password!", () => Task.FromResult(false));
            }
            finally
            {
                SetBusyFlag(false);
            }
        }
    }
}
