/*
 * Backs a profile settings screen by fetching the current user's profile through the
 * authentication service on Init and holding it in UserInfo for binding. It also records the
 * loaded phone number and resets the email flag. Saving first checks first name, last name and
 * phone number. Agents are routed through an instant-access modal popup that is handed SaveHelper
 * as its callback, while other users save straight away. SaveHelper validates again, sends
 * UserInfo to the update call and treats an empty result string as success. Failures are logged
 * and shown as alert popups, and the busy flag brackets both the load and the update.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using CustomerApp.Common.Interfaces;
using CustomerApp.Common.Models;
using CustomerApp.Common.Helpers;
using CustomerApp.Resx;
using Refit;
using Xamarin.Forms;

namespace CustomerApp.ViewModels
{
    public class ProfileSettingsViewModel : BaseViewModel
    {
        private readonly IAuthenticationService _AuthenticationService;
        /// <summary>
        /// Phone number as it was when the profile was last fetched, set together with UserInfo
        /// after each successful load.
        /// </summary>
        private string _originalPhoneNumber;
        /// <summary>
        /// Reset to false after every successful fetch.
        /// </summary>
        private bool _emailEnabled;
        /// <summary>
        /// Starts as an empty instance so bindings and IsAgent have an object before the fetch
        /// completes; RequestUserInfo replaces it.
        /// </summary>
        private UserInfo _userInfo = new UserInfo();

        public ProfileSettingsViewModel(IAuthenticationService authenticationService)
        {
            _AuthenticationService = authenticationService ?? throw new ArgumentNullException(nameof(authenticationService));

            // Command runs these async lambdas without awaiting them, so whoever calls Execute
            // continues before the work finishes.
            SaveCommand = new Command(async () => await ExecuteSaveCommand());
            GetUserInfoCommand = new Command(async () => await RequestUserInfo());
        }

        /// <summary>
        /// Private, and triggered only from Init.
        /// </summary>
        ICommand GetUserInfoCommand { get; }

        public ICommand SaveCommand { get; }
        
        public string OriginalPhoneNumber
        {
            get => _originalPhoneNumber;
            set
            {
                // Ordinal comparison skips a change notification when the same text is assigned
                // again.
                if (String.Equals(_originalPhoneNumber, value, StringComparison.Ordinal))
                    return;

                _originalPhoneNumber = value;

                RaisePropertyChanged();
            }
        }

        bool EmailEnabled
        {
            get => _emailEnabled;
            set
            {
                if (_emailEnabled == value)
                    return;

                _emailEnabled = value;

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
                
                // IsAgent is read through UserInfo, so replacing the object must also refresh
                // bindings on IsAgent.
                RaisePropertyChanged(nameof(IsAgent));
                RaisePropertyChanged();
            }
        }

        public bool IsAgent
        {
            // A null UserInfo reads as not an agent.
            get => UserInfo?.IsAgent ?? false;
            set
            {
                if (IsAgent == value)
                    return;

                // Stores the flag as its string form, "True" or "False", in UserInfo.Agent, while
                // the getter reads UserInfo.IsAgent.
                UserInfo.Agent = value.ToString();

                RaisePropertyChanged();
            }
        }

        public override void Init(object initData)
        {
            base.Init(initData);

            // The fetch is started without being awaited, so Init returns before UserInfo is
            // populated.
            GetUserInfoCommand.Execute(null);
        }

        async Task RequestUserInfo()
        {
            SetBusyFlag(true);

            try
            {
                var userInfo = await _AuthenticationService.GetUserInfoAsync();
                // A null profile counts as a failed fetch: it is logged and alerted, UserInfo and
                // the other fields keep their previous values, and finally still clears the busy
                // flag.
                if (userInfo == null)
                {
                    _Logger.Error("RequestUserInfo - Error requesting the user profile");
                    
                    await _PopupService.DisplayAlertPopup(AppResources.TitleUhOh, AppResources.ButtonOk,
                        "Something went wrong while getting your information. Please try again later.");

                    return;
                }

                UserInfo = userInfo;
                OriginalPhoneNumber = UserInfo?.PhoneNumber;
                EmailEnabled = false;
            }
            catch (Exception ex)
            {
                // Exceptions are only logged here; unlike the null case, no popup is shown.
                _Logger.Error("Loading User Info Error", ex);
            }
            finally
            {
                SetBusyFlag(false);
            }
        }

        /// <summary>
        /// Returns the message for the first rule that fails, checking first name, then last name,
        /// then phone; null means valid. Example: with both names empty, only the first-name
        /// message comes back.
        /// </summary>
        string ValidateBeforeSave()
        {
            if (string.IsNullOrEmpty(UserInfo.FirstName)) { return "First Name can not be empty."; }

            if (string.IsNullOrEmpty(UserInfo.LastName)) { return "Last Name can not be empty."; }

            if (string.IsNullOrEmpty(UserInfo.PhoneNumber) || !UserInfo.PhoneNumber.IsValidPhoneNumber()) { return "A valid phone number is required."; }

            return null;
        }

        async Task ExecuteSaveCommand()
        {
            var validationIssue = ValidateBeforeSave();

            if (!string.IsNullOrEmpty(validationIssue))
            {
                await _PopupService.DisplayAlertPopup("Validation Issue", AppResources.ButtonOk, validationIssue, ()=> Task.FromResult(false));
                
                return;
            }

            // For agents the save happens only if the popup invokes SaveHelper.
            if (IsAgent)
                await _PopupService.DisplayAgentInstantAccessModalPopup(false, SaveHelper);
            else 
                await SaveHelper();
        }

        async Task SaveHelper()
        {
            try
            {
                // Checked again because SaveHelper also runs as the popup's callback, separately
                // from ExecuteSaveCommand's check.
                var validationIssue = ValidateBeforeSave();

                if (!string.IsNullOrEmpty(validationIssue))
                {
                    await _PopupService.DisplayAlertPopup("Validation Issue", AppResources.ButtonOk, validationIssue, ()=> Task.FromResult(false));

                    return;
                }

                SetBusyFlag(true);
                
                var updateResult = await _AuthenticationService.UpdateUserProfileAsync(UserInfo);

                // Cleared before any popup is shown; finally clears it again for the exception
                // paths.
                SetBusyFlag(false);

                // A null or empty result string means success; any other text is logged as the
                // error.
                if (string.IsNullOrEmpty(updateResult))
                {
                    // Fetches the profile again; the returned object is not assigned to UserInfo.
                    await _AuthenticationService.GetUserInfoAsync();
                    await _PopupService.DisplayToastNotification("Changes saved!");
                }
                else
                {
                    _Logger.Error("Error updating the user profile: " + updateResult);

                    await _PopupService.DisplayAlertPopup(AppResources.TitleUhOh, AppResources.ButtonOk, "Something went wrong while updating your information. Please try again later!", () => Task.FromResult(false));
                }
            }
            catch (ApiException ex)
            {
                // Refit's ApiException, raised for HTTP error responses, is logged under its own
                // message but shows the same alert as other failures.
                _Logger.Error("API Error updating the user profile", ex);

                await _PopupService.DisplayAlertPopup(AppResources.TitleUhOh, AppResources.ButtonOk, "Something went wrong while updating your information. Please try again later!", () => Task.FromResult(false));
            }
            catch (Exception ex)
            {
                _Logger.Error("Error updating the user profile", ex);

                await _PopupService.DisplayAlertPopup(AppResources.TitleUhOh, AppResources.ButtonOk, "Something went wrong while updating your information. Please try again later!", () => Task.FromResult(false));
            }
            finally
            {
                SetBusyFlag(false);
            }
        }
    }
}
