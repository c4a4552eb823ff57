/*
 * Drives the account overview screen by building three grouped lists and combining them into the
 * single collection the page binds to. The three lists are the signed-in user's rows, the general
 * settings rows and the fixed "More from Lanvilio" rows. LoadUpData rebuilds everything in a fixed
 * order; it runs whenever the page appears, when a "Reload items on Account Overview Page" message
 * arrives, and after sign-out. Each row carries one of the commands created in the constructor,
 * and those commands navigate, open a browser, show modals or raise confirmation popups. The
 * popups call back ProcessClearData, ProcessLogout or HandleDeleteAccountAsync with the user's
 * yes/no answer. Sign-in and email-confirmation state decide which rows exist and whether offer
 * requests are fetched from the API.
 */
namespace CustomerApp.ViewModels
{
    using CustomerApp.Common.Interfaces;
    using CustomerApp.Common.Models;
    using CustomerApp.Common.Models.Enums;
    using CustomerApp.Helpers;
    using CustomerApp.Pages;
    using CustomerApp.Resx;
    using FormsToolkit;
    using Refit;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using Xamarin.Forms;
    using CustomerApp.Common.Extensions;
    using AsyncAwaitBestPractices.MVVM;

    public class AccountOverviewViewModel : BaseViewModel
    {
        /// <summary>
        /// Services supplied through the constructor. Each one is checked for null there, so the
        /// members below can call them without further guards.
        /// </summary>
        readonly ICustomerApiService _Api;
        readonly IAuthenticationService _AuthenticationService;
        readonly IFavorites _Favorites;
        readonly IInterestedRepository _InterestedRepository;
        readonly IPlatformHelpers _PlatformHelpers;
        readonly IRenewals _Renewals;
        readonly IShowingsService _ShowingsService;

        /// <summary>
        /// Holds the combined collection of the three groups. LoadUpData replaces it with a new
        /// instance on every reload and never edits it in place.
        /// </summary>
        ObservableCollection<object> _groupedList;
        InterestedListings _InterestedListings;
        GroupedList<MorePageListItem> _MoreFromLanvilio;
        GroupedList<MorePageListItem> _MyLanvilioMoreSettings;
        GroupedList<MyLanvilioUserItem> _MyLanvilioUserItems;
        IEnumerable<OfferRequestDetails> _Requests;
        MorePageListItem _SelectedItem;
        /// <summary>
        /// Storage behind the private _selectedMyLanvilioUserItem property. Nothing else reads or
        /// writes it, so every change raises that property's notifications.
        /// </summary>
        object _selectedMyLanvilioUserItem1;

        public AccountOverviewViewModel(ICustomerApiService api,
                                        IAuthenticationService authenticationService,
                                        IPlatformHelpers platformHelpers,
                                        IInterestedRepository interestedRepository,
                                        IRenewals renewals,
                                        IFavorites favorites,
                                        IShowingsService showingsService)
        {
            // Each dependency is required; a null argument throws ArgumentNullException naming the
            // parameter, before any command or handler is wired up.
            _Api = api ?? throw new ArgumentNullException(nameof(api));
            _AuthenticationService = authenticationService ?? throw new ArgumentNullException(nameof(authenticationService));
            _PlatformHelpers = platformHelpers ?? throw new ArgumentNullException(nameof(platformHelpers));
            _InterestedRepository = interestedRepository ?? throw new ArgumentNullException(nameof(interestedRepository));
            _Renewals = renewals ?? throw new ArgumentNullException(nameof(renewals));
            _Favorites = favorites ?? throw new ArgumentNullException(nameof(favorites));
            _ShowingsService = showingsService ?? throw new ArgumentNullException(nameof(showingsService));

            // The AsyncCommand instances wrap the Task-returning methods. The Command instances
            // further down start an async lambda that the command itself does not await.
            GoToLoginCommand = new AsyncCommand(ExecuteGoToLoginCommandAsync);
            MyLanvilioUserItemSelected = new AsyncCommand(ExecuteMyLanvilioSelectedItemCommandAsync);
            DoneCommand = new AsyncCommand(ExecuteDoneCommandAsync);
            DoThingsCommand = new AsyncCommand(ExecuteDoThingsCommand);

            GoToUpdateProfileCommand = new Command(async () => await ExecuteGoToUpdateProfileCommand());
            GoToChangePasswordCommand = new Command(async () => await ExecuteGoToChangePasswordCommand());
            GoToConfirmEmailAddressCommand = new Command(async () => await ExecuteGoToConfirmEmailAddressCommand());
            GoToConfirmPhoneNumberCommand = new Command(async () => await ExecuteGoToConfirmPhoneNumberCommand());
            GoToHousingMarketCommand = new Command(async () => await ExecuteGoToHousingMarketCommand());
            GoToSignupCommand = new Command(async () => await ExecuteGoToSignupCommand());
            ClearDataCommand = new Command(async () => await ExecuteClearDataCommand());
            LogoutCommand = new Command(async () => await ExecuteLogoutCommand());
            DeleteAccountCommand = new AsyncCommand(ExecuteDeleteAccountCommand);

            GoToUserPreferencesCommand = new Command(async () => await ExecuteGoToUserPreferencesCommand());
            // These two commands run synchronously and only send a messaging request; the string
            // command parameter they receive is not consulted.
            GoToFeedbackCommand = new Command<string>(LaunchInstabugFeedback);
            GoToReportIssueCommand = new Command<string>(LaunchInstabugBug);
            GoToAppRatingCommand = new Command(async () => await ExecuteGoToAppRatingCommand());

            GoToConnectWithUsCommand = new AsyncCommand(ExecuteGoToConnectWithUsCommand);
            GoToLanvilioHomeLoansCommand = new AsyncCommand(ExecuteGoToLanvilioHomeLoansCommand);
            GoToRequestAnOfferCommand = new AsyncCommand(ExecuteGoToRequestAnOfferCommand);

            GotoSignUpCommand = new AsyncCommand(ExecuteGotoSignUpCommandAsync);
            GoToPortalCommand = new AsyncCommand(ExecuteAccessPortalCommand);

            // Every appearance of the page triggers a full reload through LoadUpData, so counts
            // and rows reflect the current sign-in state.
            OnAppearing += OnAccountOverviewViewModelAppearing;
            // Registers the reload message handler once construction has finished.
            SetupMessagingHandlers();
        }

        #region public properties

        public ICommand ClearDataCommand { get; }
        public ICommand DoneCommand { get; }
        public ICommand DoThingsCommand { get; }
        public ICommand GoToAppRatingCommand { get; }
        public ICommand GoToChangePasswordCommand { get; }
        public ICommand GoToConfirmEmailAddressCommand { get; }
        public ICommand GoToConfirmPhoneNumberCommand { get; }
        public ICommand GoToConnectWithUsCommand { get; }
        public ICommand GoToFeedbackCommand { get; }
        public ICommand GoToHousingMarketCommand { get; }
        public ICommand GoToLoginCommand { get; }
        public ICommand GoToLanvilioHomeLoansCommand { get; }
        public ICommand GoToPortalCommand { get; }
        public ICommand GoToReportIssueCommand { get; }
        public ICommand GoToRequestAnOfferCommand { get; }
        public ICommand GotoSignUpCommand { get; }
        public ICommand GoToSignupCommand { get; }
        public ICommand GoToUpdateProfileCommand { get; }
        public ICommand GoToUserPreferencesCommand { get; }

        public ObservableCollection<object> GroupedList
        {
            get => _groupedList;
            set
            {
                // The setters compare with Equals before assigning. Setting the same instance
                // again raises no notification, while a newly built collection always does.
                if (Equals(GroupedList, value))
                    return;
                _groupedList = value;
                RaisePropertyChanged();
            }
        }
        public int InstantAccessesCount => 0;

        public InterestedListings InterestedListings
        {
            get { return _InterestedListings; }
            set
            {
                if (Equals(_InterestedListings, value))
                    return;

                _InterestedListings = value;
                // MyInterestedHomesCount is derived from this property, so its change is announced
                // as well; otherwise a binding to the count would keep the old number.
                RaisePropertyChanged("MyInterestedHomesCount");
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// Evaluates to false when preferences or user info are absent, so a signed-out user counts
        /// as unconfirmed.
        /// </summary>
        public bool IsEmailConfirmed => _Preferences?.UserInfo?.IsEmailConfirmed == true;
        public ICommand DeleteAccountCommand { get; }
        public ICommand LogoutCommand { get; }

        /// <summary>
        /// Queries the favorites service on each read; nothing is cached here.
        /// </summary>
        public int MyFavoritesCount => _Favorites?.GetFavoriteListings().Count ?? 0;

        /// <summary>
        /// Counts the Requests of the current InterestedListings, and is 0 while InterestedListings
        /// is null.
        /// </summary>
        public int MyInterestedHomesCount => InterestedListings?.Requests.Count ?? 0;

        public GroupedList<MorePageListItem> MyLanvilioMorePageList
        {
            get { return _MoreFromLanvilio; }
            set
            {
                if (Equals(MyLanvilioMorePageList, value))
                    return;

                _MoreFromLanvilio = value;
                RaisePropertyChanged();
            }
        }

        public GroupedList<MorePageListItem> MyLanvilioMoreSettings
        {
            get { return _MyLanvilioMoreSettings; }
            set
            {
                if (Equals(MyLanvilioMoreSettings, value))
                    return;

                _MyLanvilioMoreSettings = value;
                RaisePropertyChanged();
            }
        }

        public GroupedList<MyLanvilioUserItem> MyLanvilioUserItems
        {
            get { return _MyLanvilioUserItems; }
            set
            {
                if (Equals(MyLanvilioUserItems, value))
                    return;

                _MyLanvilioUserItems = value;
                RaisePropertyChanged();
            }
        }

        public ICommand MyLanvilioUserItemSelected { get; }

        public IEnumerable<OfferRequestDetails> Requests
        {
            get { return _Requests; }
            set
            {
                if (Equals(Requests, value))
                    return;

                _Requests = value;
                // RequestsCount is computed from Requests, so it is announced together with it.
                RaisePropertyChanged("RequestsCount");
                RaisePropertyChanged();
            }
        }

        /// <summary>
        ///  Number of requests. Used exclusively for displaying the numeric in My LanviLio menu item
        /// </summary>
        public int RequestsCount => Requests?.Count() ?? 0;

        public MorePageListItem SelectedItem
        {
            get { return _SelectedItem; }
            set
            {
                if (Equals(_SelectedItem, value))
                    return;

                _SelectedItem = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Acts as a tap trigger rather than a lasting selection. Assigning an item runs its action
        /// at once and then clears the value, so tapping the same row again still counts as a
        /// change.
        /// </summary>
        public object SelectedMyLanvilioUserItem
        {
            get => _selectedMyLanvilioUserItem;
            set
            {

                // The item is stored first because ProcessSelection and the command it runs read
                // the selection back through this property.
                if (_selectedMyLanvilioUserItem != value)
                {
                    _selectedMyLanvilioUserItem = value;
                    ProcessSelection();
                    // After the reset the backing property raises notifications for null, which
                    // lets the bound list drop its highlight. For example, tapping row A stores A,
                    // runs A's action, and then stores null.
                    _selectedMyLanvilioUserItem = null;
                }

                // Raised even when the assigned value equals the current one, so a binding gets a
                // notification on every set.
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Reads the showings service on each access, like MyFavoritesCount.
        /// </summary>
        public int ShowingsCount => _ShowingsService?.GetShowings().Count ?? 0;

        public ICommand ShowSettingsCommand { get; }

        /// <summary>
        /// Backing value for SelectedMyLanvilioUserItem. Every change raises notifications for both
        /// names, so a binding to the public property also sees the reset to null.
        /// </summary>
        object _selectedMyLanvilioUserItem
        {
            get => _selectedMyLanvilioUserItem1;
            set
            {
                if (Equals(_selectedMyLanvilioUserItem1, value))
                    return;

                _selectedMyLanvilioUserItem1 = value;
                RaisePropertyChanged("SelectedMyLanvilioUserItem");
                RaisePropertyChanged();
            }
        }


        #endregion

        #region public methods

        /// <summary>
        /// Callback for the clear-data confirmation popup. It returns whether data was cleared, and
        /// answering no leaves everything untouched.
        /// </summary>
        public async Task<bool> ProcessClearData(bool confirm)
        {
            await Task.Delay(10);

            if (!confirm)
                return false;

            // Signs out and clears stored data, then asks for the landing page to be configured
            // again.
            _AuthenticationService.LogOutAndClearData();
            MessagingService.SendMessage("ConfigureLandingPage");
            return true;
        }

        /// <summary>
        /// Callback for the sign-out confirmation. On yes, it signs out, announces the logout on
        /// both messaging channels, shows a toast and rebuilds the lists.
        /// </summary>
        public async Task<bool> ProcessLogout(bool confirm)
        {
            if (!confirm)
                return false;

            // Unlike ProcessClearData, this path calls LogOut instead of LogOutAndClearData.
            _AuthenticationService.LogOut(false);
            MessagingCenter.Send<BaseViewModel>(this, "UserHasLoggedOut");
            MessagingService.SendMessage("UserHasLoggedOut");
            MessagingService.SendMessage("ShowToastMessage", new ShowToastParams
            {
                Message = AppResources.AccountSettingsPageSignOutConfirmation,
                ToastBackgroundColor = Common.Models.Enums.ToastBackgroundColor.Black
            });
            // Reloading afterwards switches the screen to the signed-out layout. The user rows
            // shrink to the single log-in row, and the settings list drops the profile, password,
            // sign-out and delete rows.
            await LoadUpData();

            return true;
        }

        #endregion

        #region internal methods

        internal void LaunchInstabugBug(string value)
        {
            // Passes the user's email with the request when user info exists, and an empty string
            // otherwise.
            MessagingService.SendMessage("ReportAnIssue", (_Preferences.UserInfo != null) ? _Preferences.UserInfo.Email : "");
        }

        internal void LaunchInstabugFeedback(string value)
        {
            MessagingService.SendMessage("SuggestImprovement", (_Preferences.UserInfo != null) ? _Preferences.UserInfo.Email : "");
        }

        /// <summary>
        /// Builds the settings group, whose rows depend on user info. Signed out gives 5 rows:
        /// housing market, feedback, report a bug, rate the app and clear data. Signed in and
        /// unconfirmed gives 10. Signed in and confirmed gives 9 because the verify-email row is
        /// dropped.
        /// </summary>
        internal void LoadList()
        {
            // User info is read once, so all the checks below see the same snapshot.
            var userInfo = _Preferences.UserInfo;

            var listItems = new List<MorePageListItem>();
            if (userInfo != null)
            {
                listItems.Add(new MorePageListItem { Title = AppResources.AccountSettingsPageUpdateProfile, Command = GoToUpdateProfileCommand, AutomationId = "AccountSettingsPageUpdateProfile" });
                listItems.Add(new MorePageListItem { Title = AppResources.AccountSettingsPageChangePassword, Command = GoToChangePasswordCommand, AutomationId = "AccountSettingsPageChangePassword" });
            }

            // The verify-email row appears only for a signed-in user whose email is not yet
            // confirmed.
            if (userInfo != null && !userInfo.IsEmailConfirmed)
            {
                listItems.Add(new MorePageListItem { Title = AppResources.AccountSettingsPageVerifyEmail, Command = GoToConfirmEmailAddressCommand, AutomationId = "AccountSettingsPageVerifyEmail" });
            }

            // These five rows appear in every state and keep this order.
            listItems.Add(new MorePageListItem { Title = AppResources.AccountSettingsPageHousingMarket, Command = GoToHousingMarketCommand, AutomationId = "AccountSettingsPageHousingMarket" });
            listItems.Add(new MorePageListItem { Title = AppResources.AccountSettingsPageGiveUsFeedback, Command = GoToFeedbackCommand, AutomationId = "AccountSettingsPageGiveUsFeedback" });
            listItems.Add(new MorePageListItem { Title = AppResources.AccountSettingsPageReportABug, Command = GoToReportIssueCommand, AutomationId = "AccountSettingsPageReportABug" });
            listItems.Add(new MorePageListItem { Title = AppResources.AccountSettingsPageRateOurApp, Command = GoToAppRatingCommand, AutomationId = "AccountSettingsPageRateOurApp" });
            listItems.Add(new MorePageListItem { Title = AppResources.AccountSettingsPageClearData, Command = ClearDataCommand, AutomationId = "AccountSettingsPageClearData" });

            // Sign-out and delete-account rows stay at the end of the list, after clear data.
            if (userInfo != null)
            {
                listItems.Add(new MorePageListItem { Title = AppResources.AccountSettingsPageSignOut, Command = LogoutCommand, AutomationId = "AccountSettingsPageSignOut" });
                listItems.Add(new MorePageListItem { Title = AppResources.AccountSettingsPageDeleteAccount, Command = DeleteAccountCommand, AutomationId = "AccountSettingsPageDeleteAccount" });
            }

            // Assigning a new GroupedList raises the property change, so the page redraws the
            // settings group.
            MyLanvilioMorePageList = new GroupedList<MorePageListItem>("More Settings", listItems);

            // The "More from Lanvilio" group is rebuilt alongside the settings group on every
            // call.
            SetupMoreFromLanvilio();
        }

        /// <summary>
        /// An event handler cannot return a Task, hence async void. LoadUpData logs its own
        /// exceptions, so a failed reload does not escape from here.
        /// </summary>
        internal async void OnAccountOverviewViewModelAppearing(object obj, EventArgs args)
        {
            await LoadUpData();
        }

        /// <summary>
        /// A MyLanvilioUserItem goes through MyLanvilioUserItemSelected, which reads the current
        /// selection. A MorePageListItem runs its own Command. Any other object, including null,
        /// does nothing.
        /// </summary>
        private void ProcessSelection()
        {
            // MyLanvilioUserItem rows go through the shared command, which switches on the label.
            // Other row types carry their own command.
            if (SelectedMyLanvilioUserItem is MyLanvilioUserItem)
            {
                // The command reads SelectedMyLanvilioUserItem itself, so it receives no
                // parameter.
                MyLanvilioUserItemSelected.Execute(null);
                return;
            }
            if (SelectedMyLanvilioUserItem is MorePageListItem morePageListItem)
            {
                morePageListItem.Command.Execute(null);
                return;
            }
            return;
        }

        /// <summary>
        /// Performs the same full reload as a page appearance; the messaging service argument is
        /// not used.
        /// </summary>
        async Task ReloadAccountOverviewItems(IMessagingService obj)
        {
            await LoadUpData();
        }

        void SetupMessagingHandlers()
        {
            // Unsubscribing before subscribing under the same message name keeps one handler
            // registered for this name, even when SetupMessagingHandlers runs again.
            MessagingService.Unsubscribe("Reload items on Account Overview Page");
            MessagingService.Subscribe("Reload items on Account Overview Page", async (t) =>
            {
                await ReloadAccountOverviewItems(t);
            });
        }

        /// <summary>
        /// Builds the fixed two-row group (request an offer, connect with us), which does not
        /// depend on sign-in state.
        /// </summary>
        void SetupMoreFromLanvilio()
        {
            var listItems = new List<MorePageListItem>();
            listItems.Add(new MorePageListItem { Title = AppResources.AccountOverviewPageRequestAnOffer, Command = GoToRequestAnOfferCommand, AutomationId = "AccountOverviewPageRequestAnOffer" });
            listItems.Add(new MorePageListItem { Title = AppResources.AccountOverviewPageConnectWithUs, Command = GoToConnectWithUsCommand, AutomationId = "AccountOverviewPageConnectWithUs" });
            MyLanvilioMoreSettings = new GroupedList<MorePageListItem>("More from Lanvilio", listItems);
        }

        /// <summary>
        /// The popup receives HandleDeleteAccountAsync as its callback and passes it the user's
        /// choice.
        /// </summary>
        async Task ExecuteDeleteAccountCommand()
        {
            await _PopupService.DisplayConfirmationPopup(
                AppResources.AccountSettingsDeleteAccountConfirmationTitle,
                AppResources.AccountSettingsDeleteAccountConfirmationMessage,
                AppResources.ButtonDelete,
                AppResources.ButtonCancel,
                HandleDeleteAccountAsync);
        }


        #endregion

        #region private methods

        /// <summary>
        /// Opens the customer portal in the browser. This is also the target of the portal row in
        /// the user list.
        /// </summary>
        private async Task ExecuteAccessPortalCommand()
        {
            await _PlatformHelpers.OpenInBrowserAsync(ApiHelper.PortalSiteUrl);
        }

        private async Task ExecuteClearDataCommand()
        {
            await _PopupService.DisplayConfirmationPopup(
                AppResources.AccountSettingsPageClearDataConfirmationTitle,
                AppResources.AccountSettingsPageClearDataConfirmationRequest,
                AppResources.ButtonYes,
                AppResources.ButtonNo,
                ProcessClearData);
        }

        private async Task ExecuteDoneCommandAsync()
        {
            await _NavigationService.GoBack(false);
        }

        /// <summary>
        /// Runs the command of the settings row currently held in SelectedItem, so SelectedItem
        /// must be set before this executes.
        /// </summary>
        private async Task ExecuteDoThingsCommand()
        {
            await Task.Delay(0);

            SelectedItem.Command.Execute(null);
        }

        private async Task ExecuteGoToAppRatingCommand()
        {
            string url = "";
            // Picks the store review page for the running platform; on any other platform the url
            // stays an empty string and is passed on unchanged.
            switch (Device.RuntimePlatform)
            {
                case Device.iOS:
                    url = "https://apps.apple.com/us/app/lanvilio-find-houses-for-sale/idAPP_STORE_ID?action=write-review";
                    break;
                case Device.Android:
                    url = "https://play.google.com/store/apps/details?id=APP_PACKAGE_NAME";
                    break;
                default:
                    break;
            }

            await _PlatformHelpers.OpenInBrowserAsync(url);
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

        private async Task ExecuteGoToConnectWithUsCommand()
        {
            await _NavigationService.GoToPage<ConnectWithUsViewModel>();
        }

        private async Task ExecuteGoToHousingMarketCommand()
        {
            // Passes "usersettings" as the navigation parameter to the housing market page.
            await _NavigationService.GoToPage<HousingMarketViewModel>("usersettings");
        }

        private async Task ExecuteGoToLoginCommandAsync()
        {
            // The modal receives this view model's class name as its parameter.
            await _PopupService.ShowPopupModalAsync<LoginModalPage, LoginModalViewModel>(nameof(AccountOverviewViewModel));
        }

        private async Task ExecuteGoToLanvilioHomeLoansCommand()
        {
            await _PlatformHelpers.OpenInBrowserAsync($"https://www.homeloans.example/");
        }

        /// <summary>
        /// Opens the offer request form on the sell site. The path always carries
        /// FromMobileApp=true.
        /// </summary>
        private async Task ExecuteGoToRequestAnOfferCommand()
        {
            var appended = "/request-offer?FromMobileApp=true";
            // Only a signed-in user gets details appended, and userInfo is assumed to be present
            // whenever IsAuthenticated is true.
            if (_AuthenticationService.IsAuthenticated)
            {
                var userInfo = _Preferences.UserInfo;
                // Signed in, the final URL has the form SellSiteUrl +
                // "/request-offer?FromMobileApp=true&FirstName=…&LastName=…&PhoneNumber=…&Email=…",
                // with the profile values inserted as they are.
                var newDetails = $"FirstName={userInfo.FirstName}&LastName={userInfo.LastName}&PhoneNumber={userInfo.PhoneNumber}&Email={userInfo.Email}";
                appended = $"{appended}&{newDetails}";
            }
            await _PlatformHelpers.OpenInBrowserAsync($"{ApiHelper.SellSiteUrl}{appended}");
        }

        private async Task ExecuteGoToSignupCommand()
        {
            await _PopupService.ShowPopupModalAsync<SignupModalPage, SignupModalViewModel>(nameof(AccountOverviewViewModel));
        }

        private async Task ExecuteGotoSignUpCommandAsync()
        {
            await _PopupService.ShowPopupModalAsync<SignupModalPage, SignupModalViewModel>(nameof(AccountOverviewViewModel));
        }

        private async Task ExecuteGoToUpdateProfileCommand()
        {
            await _NavigationService.GoToPage<ProfileSettingsViewModel>();
        }

        private async Task ExecuteGoToUserPreferencesCommand()
        {
            // Shows a "feature unavailable" alert instead of navigating anywhere.
            await _PopupService.DisplayAlertPopup(AppResources.TitleUhOh, AppResources.ButtonOk, AppResources.FeatureUnavailable);
        }

        private async Task ExecuteLogoutCommand()
        {
            // The popup hands the user's answer to ProcessLogout, which performs the sign-out only
            // on yes.
            await _PopupService.DisplayConfirmationPopup(
                AppResources.AccountSettingsPageSignOut,
                "Please confirm you wish to sign out:",
                AppResources.ButtonYes,
                AppResources.ButtonNo,
                ProcessLogout);
        }

        private async Task ExecuteMyLanvilioSelectedItemCommandAsync()
        {
            // The pattern match runs before the first await, so the tapped item is captured before
            // the SelectedMyLanvilioUserItem setter resets the selection to null.
            if (SelectedMyLanvilioUserItem is MyLanvilioUserItem musi)
            {
                // Matching uses the lowercased label text. A label whose lowercase form matches
                // none of these cases falls through to the "Not working yet" alert.
                switch (musi.Label.ToLowerInvariant())
                {
                    case "log in/sign up":
                        await _PopupService.ShowPopupModalAsync<LoginModalPage, LoginModalViewModel>(nameof(AccountOverviewViewModel));
                        break;
                    case "my favorites":
                        await _NavigationService.GoToPage<FavoriteListingsViewModel>();
                        break;
                    case "verify email address":
                        await _NavigationService.GoToPage<ConfirmEmailViewModel>();
                        break;
                    case "requested purchase offers":
                        // Passes the Requests most recently loaded by GetMyLanvilioItemsInfoAsync
                        // to the offer list page.
                        await _NavigationService.GoToPage<OfferRequestListViewModel>(Requests);
                        break;
                    case "homes you're interested in":
                        await _NavigationService.GoToPage<InterestedListingsViewModel>();
                        break;
                    case "homes you've toured":
                        await _NavigationService.GoToPage<ShowingsHistoryViewModel>();
                        break;
                    case "access lanvilio customer portal":
                        await ExecuteAccessPortalCommand();
                        break;
                    default:
                        await _PopupService.DisplayAlertPopup("Uh Oh", AppResources.ButtonOk, "Not working yet", () => Task.FromResult(false));
                        break;


                }
            }

        }

        /// <summary>
        /// Loads all the item for the My Lanvilio items list
        /// </summary>
        private async Task GetMyLanvilioItemsInfoAsync()
        {
            // The busy flag is cleared in the finally of the second try below, which runs
            // whichever way the first try ends.
            SetBusyFlag(true);

            try
            {
                // Grab the most current version of the Requests prior to populating My Lanvilio items list
                if (IsLoggedIn() && IsEmailConfirmed)
                {
                    // The call returns a status code and a request list, and both must be checked.
                    // A non-success code or a null list leaves the previous Requests in place.
                    var (requestCode, requests) = await _Api.LoadAllRequestsAsync();
                    if (requestCode == ResponseCode.Success && requests != null)
                    {
                        // ToList materialises the result once, so RequestsCount and the renewal
                        // update both work from the same list.
                        Requests = requests.ToList();
                        // Renewal updates run only after a successful fetch.
                        await _Renewals.UpdatePendingRenewalRequests(Requests);
                    }
                }
            }
            catch (ApiException apex)
            {
                // An API failure resets Requests to an empty list, so the offers row then shows 0.
                _Logger.Error($"APIException: {nameof(ICustomerApiService.LoadAllRequestsAsync)}", apex);
                Requests = new List<OfferRequestDetails>();
            }
            catch (Exception ex)
            {
                _Logger.Error("GetMyLanvilioItemsInfoAsync : Fetch & Update requests", ex);
                // Any other failure keeps the Requests already held and substitutes an empty list
                // only if none exist. This includes a failure in the renewal update after Requests
                // was assigned.
                Requests = Requests ?? new List<OfferRequestDetails>();
            }

            // Populate the My Lanvilio items list
            try
            {
                // Sign-in and confirmation are read again here instead of reusing the values from
                // the first check.
                PopulateMyLanvilioItems(IsLoggedIn(), IsEmailConfirmed);
            }
            catch (Exception ex)
            {
                _Logger.Error("GetMyLanvilioItemsInfoAsync : PopulateMyLanvilioItems", ex);
            }
            finally
            {
                SetBusyFlag(false);
            }
        }

        /// <summary>
        /// Confirmation callback for account deletion. It returns true only when the deletion
        /// request succeeded and local data was then cleared.
        /// </summary>
        internal async Task<bool> HandleDeleteAccountAsync(bool confirm)
        {
            // Declining returns false before anything is logged or sent.
            if (!confirm) return false;
            _Logger.Log("AccountDeletionProcessingRequest", new Dictionary<string, string> { { "user", _Preferences.UserInfo.Email } });
            try
            {
                // Local data is cleared only after the deletion request completes; a failure here
                // skips clearing entirely.
                await _AuthenticationService.RequestAccountDeletionAsync();
                _Logger.Log("AccountDeletionCreatedRequest", new Dictionary<string, string> { { "user", _Preferences.UserInfo.Email } });
                // confirm is true at this point, so ProcessClearData signs out, clears data, sends
                // the landing-page message and returns true.
                return await ProcessClearData(confirm);
            }
            catch (Exception ex)
            {
                // On failure the error is logged and an alert is shown. The user stays signed in
                // and the method returns false below.
                _Logger.Error("HandleDeleteAccountAsync failed to complete", ex);

                await _PopupService.DisplayAlertPopup(AppResources.TitleUhOh, AppResources.ButtonOk, AppResources.AccountSettingsDeleteAccountErrorMessage, () => Task.FromResult(false));
            }
            return false;
        }

        /// <summary>
        /// Populates the My Lanvilio items list
        /// </summary>
        private void PopulateMyLanvilioItems(bool isLoggedIn, bool isEmailConfirmed)
        {
            // The user rows come in three shapes. Signed out gives one log-in row. Signed in but
            // unconfirmed gives verify-email plus portal, 2 rows. Signed in and confirmed gives
            // interested homes, purchase offers, showings plus portal, 4 rows.
            var listItems = new List<MyLanvilioUserItem>();

            if (isLoggedIn)
            {
                if (isEmailConfirmed)
                {
                    // InterestedListings is refreshed before the rows are built, so
                    // MyInterestedHomesCount below reads the repository's current data.
                    InterestedListings = _InterestedRepository.GetInterestedListings();

                    // ItemsCount takes the live counts, for example RequestsCount is 3 when the
                    // last fetch returned three offer requests.
                    listItems.Add(new MyLanvilioUserItem { IconName = "\uF07A", Label = AppResources.AccountOverviewPageContactRequestCards, ItemsCount = MyInterestedHomesCount, AutomationId = "AccountOverviewPageContactRequest" });
                    listItems.Add(new MyLanvilioUserItem { IconName = "\uF4D9", Label = AppResources.AccountOverviewPageRequestedPurchaseOffers, ItemsCount = RequestsCount, AutomationId = "AccountOverviewPageRequestedPurchaseOffers" });
                    listItems.Add(new MyLanvilioUserItem { IconName = "\uF084", Label = AppResources.AccountOverviewPageShowingsHistory, ItemsCount = ShowingsCount, AutomationId = "AccountOverviewPageShowingsHistory" });
                }
                else
                {
                    // An ItemsCount of -1 marks rows that carry no count, as with every row that
                    // is not a counter.
                    listItems.Add(new MyLanvilioUserItem { IconName = "\uF0E0", Label = AppResources.AccountOverviewPageVerifyEmailAddress, ItemsCount = -1, AutomationId = "AccountOverviewPageVerifyEmailAddress" });
                }

                // The portal row is added for every signed-in user, confirmed or not.
                listItems.Add(new MyLanvilioUserItem { IconName = "\uF0AC", Label = AppResources.AccountOverviewPagePortalLink, ItemsCount = -1, AutomationId = "AccountOverviewPagePortalLinkButton" });
            }
            else
            {
                listItems.Add(new MyLanvilioUserItem { IconName = "\uF023", Label = AppResources.ButtonLogInSignUp, ItemsCount = -1, AutomationId = "AccountOverviewPageLoginButton" });
            }

            // A new GroupedList instance always passes the setter's Equals check and raises the
            // change.
            MyLanvilioUserItems = new GroupedList<MyLanvilioUserItem>("My Lanvilio", listItems);
        }

        /// <summary>
        /// Rebuilds the whole screen. The avatar comes first, then the user rows (which may wait on
        /// the API), then both settings groups, and last the combined collection.
        /// </summary>
        protected async Task LoadUpData()
        {
            try
            {
                SetupUserAvatar();

                // Populates the My Lanvilio items list
                await GetMyLanvilioItemsInfoAsync();
                // LoadList must run after the await so that the settings rows reflect the same
                // sign-in state used for the user rows.
                LoadList();

                // The groups are combined in display order: user rows first, then settings, then
                // "More from Lanvilio". A new collection is built each time, so the page is
                // notified even when the groups look the same.
                GroupedList =
                    new ObservableCollection<object>
                    {
                        MyLanvilioUserItems, MyLanvilioMorePageList, MyLanvilioMoreSettings
                    };
            }
            catch (Exception ex)
            {
                // Any failure in the steps above is logged and swallowed, and GroupedList is not
                // reassigned in that case.
                _Logger.Error("Loading Lanvilio Details Failed", ex);
            }
        }

        #endregion
    }
}
