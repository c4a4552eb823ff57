/*
 * Backs the account settings menu. Each time the view appears, it rebuilds Items from the user
 * stored in preferences, pairing each row's title with one of the commands created in the
 * constructor. Running DoThingsCommand forwards to the selected row's own command. That command
 * either navigates to another page, opens a confirmation popup whose answer goes to ProcessLogout
 * or ProcessClearData, sends a messaging key, or opens the store page in the browser. Which rows
 * appear depends only on whether a user exists and whether that user's email is confirmed.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using AsyncAwaitBestPractices.MVVM;
using CustomerApp.Common.Interfaces;
using CustomerApp.Common.Models;
using CustomerApp.Common.Models.Enums;
using CustomerApp.Resx;
using FormsToolkit;
using MvvmHelpers;
using Xamarin.Forms;
using MessageKeys = CustomerApp.Common.Constants.MessagingConstants;

namespace CustomerApp.ViewModels
{
    public class AccountSettingsMenuViewModel : BaseViewModel
    {
        /// <summary>
        /// Inserted into the iOS review link that ExecuteGoToAppRatingCommand builds.
        /// </summary>
        private const string AppStoreAppId = "YOUR_APP_STORE_ID";

        private readonly IAuthenticationService _AuthenticationService;
        private readonly IMessagingService _MessagingService;
        private readonly IPlatformHelpers _PlatformHelpers;
        /// <summary>
        /// Assigned once in the constructor through the private setter; later rebuilds go through
        /// ReplaceRange, so bindings keep the same collection instance.
        /// </summary>
        private ObservableRangeCollection<MorePageListItem> _Items;
        /// <summary>
        /// The row whose command ExecuteDoThingsCommand runs; nothing in this class assigns it
        /// except the public setter.
        /// </summary>
        private MorePageListItem _SelectedItem;

        public AccountSettingsMenuViewModel(IAuthenticationService authenticationService, IMessagingService messagingService, IPlatformHelpers platformHelpers)
        {
            _AuthenticationService = authenticationService;
            _MessagingService = messagingService;
            _PlatformHelpers = platformHelpers;
            // Done is an AsyncCommand, so the back navigation is awaited as a task; every other
            // command wraps an async lambda in a plain Command.
            DoneCommand = new AsyncCommand(ExecuteDoneCommandAsync);
            DoThingsCommand = new Command(ExecuteDoThingsCommand);
            Items = new ObservableRangeCollection<MorePageListItem>();
            GoToUpdateProfileCommand = new Command(async () => await ExecuteGoToUpdateProfileCommand());
            GoToChangePasswordCommand = new Command(async () => await ExecuteGoToChangePasswordCommand());
            GoToConfirmEmailAddressCommand = new Command(async () => await ExecuteGoToConfirmEmailAddressCommand());
            GoToConfirmPhoneNumberCommand = new Command(async () => await ExecuteGoToConfirmPhoneNumberCommand());
            GoToHousingMarketCommand = new Command(async () => await ExecuteGoToHousingMarketCommand());
            GoToLoginCommand = new Command(async () => await ExecuteGoToLoginCommand());
            GoToSignupCommand = new Command(async () => await ExecuteGoToSignupCommand());
            ClearDataCommand = new Command(async () => await ExecuteClearDataCommand());
            LogoutCommand = new Command(async () => await ExecuteLogoutCommand());

            GoToUserPreferencesCommand = new Command(async () => await ExecuteGoToUserPreferencesCommand());
            // These two commands take a string parameter that both handlers ignore; the handlers
            // send the stored user's email instead.
            GoToFeedbackCommand = new Command<string>(LaunchInstabugFeedback);
            GoToReportIssueCommand = new Command<string>(LaunchInstabugBug);
            GoToAppRatingCommand = new Command(async () => await ExecuteGoToAppRatingCommand());
        }

        protected override void ViewIsAppearing(object sender, EventArgs e)
        {
            base.ViewIsAppearing(sender, e);
            // The list is rebuilt on every appearance, so a sign-in or sign-out done on another
            // page shows up when the user returns here.
            LoadList();
        }

        #region Properties

        public ObservableRangeCollection<MorePageListItem> Items
        {
            get => _Items;
            private set
            {
                // Assigning the same collection again returns early and raises no PropertyChanged.
                if (Equals(_Items, value))
                {
                    return;
                }

                _Items = value;
                RaisePropertyChanged();
            }
        }

        public MorePageListItem SelectedItem
        {
            get => _SelectedItem;
            set
            {
                if (Equals(_SelectedItem, value))
                {
                    return;
                }

                _SelectedItem = value;
                RaisePropertyChanged();
            }
        }

        #endregion Properties

        #region Commands

        public ICommand DoneCommand { get; }
        public ICommand DoThingsCommand { get; }

        public ICommand GoToUpdateProfileCommand { get; }
        public ICommand GoToChangePasswordCommand { get; }

        public ICommand GoToConfirmEmailAddressCommand { get; }
        public ICommand GoToConfirmPhoneNumberCommand { get; }

        public ICommand GoToHousingMarketCommand { get; }
        public ICommand ClearDataCommand { get; }

        public ICommand GoToLoginCommand { get; }
        public ICommand GoToSignupCommand { get; }
        public ICommand LogoutCommand { get; }
        public ICommand GoToFeedbackCommand { get; }
        public ICommand GoToAppRatingCommand { get; }
        public ICommand GoToReportIssueCommand { get; }
        public ICommand GoToUserPreferencesCommand { get; }
        #endregion Commands

        /// <summary>
        /// Builds the rows in display order. A signed-in user with an unconfirmed email gets 9 rows
        /// (profile, password, verify email, housing market, feedback, bug, rating, clear data,
        /// sign out); a confirmed user gets 8; with no user there are 6, ending in log in / sign
        /// up.
        /// </summary>
        protected void LoadList()
        {
            // A null UserInfo is treated as signed out in every check below.
            UserInfo user = _Preferences.UserInfo;

            var items = new List<MorePageListItem>();

            if (user != null)
            {
                items.Add(new MorePageListItem { Title = AppResources.AccountSettingsPageUpdateProfile, Command = GoToUpdateProfileCommand, AutomationId = "AccountSettingsPageUpdateProfile" });
                items.Add(new MorePageListItem { Title = AppResources.AccountSettingsPageChangePassword, Command = GoToChangePasswordCommand, AutomationId = "AccountSettingsPageChangePassword" });
            }

            // The verify-email row appears only for a signed-in user whose email is not yet
            // confirmed.
            if (user != null && !user.IsEmailConfirmed)
            {
                items.Add(new MorePageListItem { Title = AppResources.AccountSettingsPageVerifyEmail, Command = GoToConfirmEmailAddressCommand, AutomationId = "AccountSettingsPageVerifyEmail" });
            }

            items.Add(new MorePageListItem { Title = AppResources.AccountSettingsPageHousingMarket, Command = GoToHousingMarketCommand, AutomationId = "AccountSettingsPageHousingMarket" });
            items.Add(new MorePageListItem { Title = AppResources.AccountSettingsPageGiveUsFeedback, Command = GoToFeedbackCommand, AutomationId = "AccountSettingsPageGiveUsFeedback" });
            items.Add(new MorePageListItem { Title = AppResources.AccountSettingsPageReportABug, Command = GoToReportIssueCommand, AutomationId = "AccountSettingsPageReportABug" });
            items.Add(new MorePageListItem { Title = AppResources.AccountSettingsPageRateOurApp, Command = GoToAppRatingCommand, AutomationId = "AccountSettingsPageRateOurApp" });
            items.Add(new MorePageListItem { Title = AppResources.AccountSettingsPageClearData, Command = ClearDataCommand, AutomationId = "AccountSettingsPageClearData" });
            // Exactly one of these two blocks runs, so the list ends with either sign out or log
            // in, never both.
            if (user != null)
            {
                items.Add(new MorePageListItem { Title = AppResources.AccountSettingsPageSignOut, Command = LogoutCommand, AutomationId = "AccountSettingsPageSignOut" });
            }

            if (user == null)
            {
                items.Add(new MorePageListItem { Title = AppResources.ButtonLogInSignUp, Command = GoToLoginCommand, AutomationId = "AccountSettingsPageLogIn" });
            }

            // Swaps the whole contents of the existing collection rather than assigning a new one,
            // so views bound to Items see the new rows.
            Items.ReplaceRange(items);
        }

        private async Task ExecuteDoneCommandAsync()
        {
            await _NavigationService.GoBack();
        }

        private void ExecuteDoThingsCommand()
        {
            // SelectedItem must be non-null here, because its Command is dereferenced without a
            // check; the row's command receives a null parameter.
            SelectedItem.Command.Execute(null);
        }

        private async Task ExecuteGoToUpdateProfileCommand()
        {
            await _NavigationService.GoToPage<ProfileSettingsViewModel>();
        }

        private async Task ExecuteGoToChangePasswordCommand()
        {
            await _NavigationService.GoToPage<UpdateOrChangePasswordViewModel>();
        }

        private async Task ExecuteGoToConfirmEmailAddressCommand()
        {
            await _NavigationService.GoToPage<ConfirmEmailViewModel>();
        }

        private async Task ExecuteGoToConfirmPhoneNumberCommand()
        {
            await _NavigationService.GoToPage<ConfirmPhoneNumberViewModel>();
        }

        private async Task ExecuteGoToHousingMarketCommand()
        {
            // Passes "usersettings" as init data to the housing market page.
            await _NavigationService.GoToPage<HousingMarketViewModel>("usersettings");
        }

        private async Task ExecuteGoToLoginCommand()
        {
            await _NavigationService.GoToPage<LoginViewModel>();
        }

        private async Task ExecuteGoToSignupCommand()
        {
            await _NavigationService.GoToPage<SignupViewModel>();
        }

        private async Task ExecuteLogoutCommand()
        {
            // Nothing happens until the user answers; the answer is handed to ProcessLogout as the
            // callback.
            await _PopupService.DisplayConfirmationPopup(AppResources.AccountSettingsPageSignOut, "Please confirm you wish to sign out:", AppResources.ButtonYes, AppResources.ButtonNo, ProcessLogout);
        }
        private async Task ExecuteClearDataCommand()
        {
            // The answer is handed to ProcessClearData as the callback, so data is only cleared
            // after a yes.
            await _PopupService.DisplayConfirmationPopup(AppResources.AccountSettingsPageClearDataConfirmationTitle,
                    AppResources.AccountSettingsPageClearDataConfirmationRequest, AppResources.ButtonYes, AppResources.ButtonNo, ProcessClearData);
        }

        /// <summary>
        /// Confirmation callback: false returns at once with no side effects; true logs out, leaves
        /// this page and shows an info toast.
        /// </summary>
        public async Task<bool> ProcessLogout(bool confirm)
        {
            if (!confirm)
            {
                return false;
            }    

            // The log-out happens before GoBack, so the previous page already sees the signed-out
            // state when it reappears.
            _AuthenticationService.LogOut();
            await _NavigationService.GoBack();

            // The toast is sent only after the back navigation finishes.
            MessagingService.SendMessage(MessageKeys.ShowToastMessage, new ShowToastParams
            {
                Message = AppResources.AccountSettingsPageSignOutConfirmation,
                ToastBackgroundColor = Common.Models.Enums.ToastBackgroundColor.Info
            });
            return true;
        }

        /// <summary>
        /// Confirmation callback for clearing data; a false answer changes nothing.
        /// </summary>
        public async Task<bool> ProcessClearData(bool confirm)
        {
            if (!confirm)
            {
                return false;
            }

            // Unlike logout, this path does not call GoBack; instead it sends ConfigureLandingPage
            // after the data is cleared.
            _AuthenticationService.LogOutAndClearData();
            MessagingService.SendMessage(MessageKeys.ConfigureLandingPage);
            return true;
        }

        protected virtual void LaunchInstabugFeedback(string value)
        {
            // Sends the signed-in user's email with the suggestion message key, or an empty string
            // when no user is stored.
            _MessagingService.SendMessage(MessageKeys.SuggestImprovement, _Preferences.UserInfo != null ? _Preferences.UserInfo.Email : "");
        }

        protected virtual void LaunchInstabugBug(string value)
        {
            // Same as the feedback handler, but sent under the report-an-issue key.
            _MessagingService.SendMessage(MessageKeys.ReportAnIssue, _Preferences.UserInfo != null ? _Preferences.UserInfo.Email : "");
        }

        async Task ExecuteGoToAppRatingCommand()
        {
            string url = "";

            // Only iOS and Android set a link; on any other platform url stays empty and is still
            // passed to the browser helper.
            switch(Device.RuntimePlatform)
            {
                case Device.iOS:
                    url = $"https://apps.apple.com/us/app/lanvilio-find-houses-for-sale/id{AppStoreAppId}?action=write-review";
                    break;
                case Device.Android:
                    url = $"https://play.google.com/store/apps/details?id=com.lanvilio.mobile";
                    break;
            }

            await _PlatformHelpers.OpenInBrowserAsync(url);
        }

        async Task ExecuteGoToUserPreferencesCommand()
        {
            // No preferences page is opened; the command only shows the feature-unavailable alert.
            await _PopupService.DisplayAlertPopup(AppResources.TitleUhOh, AppResources.ButtonOk, AppResources.FeatureUnavailable);
        }
    }
}
