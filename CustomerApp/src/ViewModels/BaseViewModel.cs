/*
 * Base page model that the app's screens inherit. On construction it pulls shared services out of
 * the FreshMvvm TinyIoC container, subscribes to toast messages and builds the avatar text from
 * stored user info. The lifecycle overrides Init, ReverseInit, ViewIsAppearing and
 * ViewIsDisappearing each call the base first and then start a virtual async hook on the thread
 * pool without awaiting it. Bindable properties raise change notifications only when the value
 * really changes. A counted flag drives IsBusy and the busy indicator, and helper methods open
 * popups, the filter page and error dialogs.
 */
using AsyncAwaitBestPractices.MVVM;
using CustomerApp.Common.Extensions;
using CustomerApp.Common.Interfaces;
using CustomerApp.Common.Models;
using CustomerApp.Common.Models.Enums;
using CustomerApp.Resx;
using Concrete.Mobile.Geolocation.Abstractions;
using Concrete.Mobile.Logging.Abstractions;
using FormsToolkit;
using FreshMvvmExtended;
using Plugin.DeviceOrientation.Abstractions;
using Plugin.Geolocator.Abstractions;
using System;
using System.Linq;
using System.Threading.Tasks;
using CustomerApp.Common.Models.CustomerProfile;
using CustomerApp.Common.Models.Listings;
using static CustomerApp.CustomControls.FreshPopupNavigation;
using CustomerApp.Helpers.Fonts;
using CustomerApp.Pages;
using CustomerApp.Views;
using Rg.Plugins.Popup.Pages;
using Xamarin.Essentials;
using Xamarin.Essentials.Interfaces;
using Xamarin.Forms;
using Device = Xamarin.Forms.Device;

namespace CustomerApp.ViewModels
{
    public class BaseViewModel : FreshBaseViewModel
    {
        #region Events

        /// <summary>
        /// Raised by TriggerPageChangedEvent on the model of the page that became current, with
        /// that model's CurrentPage as the sender.
        /// </summary>
        public event EventHandler OnAppearing;

        /// <summary>
        /// Raised by TriggerPageChangedEvent on the model of the page that was left, after the new
        /// page's OnAppearing has fired.
        /// </summary>
        public event EventHandler OnDisappearing;

        #endregion

        #region Constructors

        /// <summary>
        /// Each TryResolve leaves its field null when the service is not registered.
        /// MessagingService and _Preferences are dereferenced later in this constructor without a
        /// check, so both must be registered before any derived view model is created.
        /// </summary>
        protected BaseViewModel()
        {
            // Set before the toast subscription so that a toast whose colour maps to null keeps
            // the Success colour name.
            _toastBackgroundColor = Common.Models.Enums.ToastBackgroundColor.Success.ToName();

            // Prepare the public facing ILogger
            FreshTinyIOCBuiltIn.Current.TryResolve(out _Logger);

            FreshTinyIOCBuiltIn.Current.TryResolve(out ConnectivityWrapper);

            FreshTinyIOCBuiltIn.Current.TryResolve(out _MainThread);

            FreshTinyIOCBuiltIn.Current.TryResolve(out Cache);

            FreshTinyIOCBuiltIn.Current.TryResolve(out _busyIndicatorService);

            FreshTinyIOCBuiltIn.Current.TryResolve(out MessagingService);

            FreshTinyIOCBuiltIn.Current.TryResolve(out _geolocationService);

            FreshTinyIOCBuiltIn.Current.TryResolve(out _SettingsService);

            FreshTinyIOCBuiltIn.Current.TryResolve(out _NavigationService);

            FreshTinyIOCBuiltIn.Current.TryResolve(out _PopupService);

            FreshTinyIOCBuiltIn.Current.TryResolve(out _Preferences);

            FreshTinyIOCBuiltIn.Current.TryResolve(out _DeviceInfo);

            // Every instance subscribes on the key "ShowToastMessage", so any ShowToastParams sent
            // there updates and opens this model's toast.
            MessagingService.Subscribe<ShowToastParams>("ShowToastMessage", HandleShowToastMessage);

            ShowFilterCommand =
                new AsyncAwaitBestPractices.MVVM.AsyncCommand(() => ExecuteShowFilterCommandAsync());

            ShowSearchCommand =
                new AsyncAwaitBestPractices.MVVM.AsyncCommand(() => ExecuteShowSearchCommandAsync());

            // Runs last because it reads _Preferences, which must already be resolved.
            SetupUserAvatar();
        }

        private string _toastBackgroundColor;

        #endregion

        #region Properties

        /// <summary>
        /// Overrides supply the text that Init copies into CurrentPage.Title.
        /// </summary>
        public virtual string Title => string.Empty;

        public bool AreFiltersVisible
        {
            get => _areFiltersVisible;
            set
            {
                if (_areFiltersVisible == value)
                {
                    return;
                }

                _areFiltersVisible = value;
                RaisePropertyChanged();
            }
        }

        public bool ConnectivityWarningIsVisible
        {
            get { return _connectivityWarningIsVisible; }
            set
            {
                if (_connectivityWarningIsVisible == value)
                    return;
                _connectivityWarningIsVisible = value;
                RaisePropertyChanged();
            }
        }

        public Position CurrentPosition
        {
            get { return _currentPosition; }
            set
            {
                if (Equals(_currentPosition, value))
                    return;
                _currentPosition = value;
                RaisePropertyChanged();
            }
        }

        public bool HasUserInfo
        {
            get => _hasUserInfo;
            set
            {
                if (_hasUserInfo == value)
                {
                    return;
                }

                _hasUserInfo = value;
                RaisePropertyChanged();
            }
        }

        public bool IsBusy
        {
            get => _isBusy;
            set
            {
                if (_isBusy == value)
                {
                    return;
                }

                _isBusy = value;
                // IsNotBusy is derived from IsBusy and has no setter, so its change notification
                // is raised here by hand.
                RaisePropertyChanged(nameof(IsNotBusy));
                RaisePropertyChanged();
            }
        }

        public bool IsNotBusy => !IsBusy;

        public bool IsRefreshing
        {
            get => _isRefreshing;
            set
            {
                if (_isRefreshing == value)
                {
                    return;
                }

                _isRefreshing = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Stamped with DateTime.Now, which is local time, in
        /// GeolocationServiceOnCurrentPositionChanged.
        /// </summary>
        public DateTime LastLocationUpdateTime
        {
            get { return _lastLocationUpdateTime; }
            set
            {
                if (DateTime.Equals(_lastLocationUpdateTime, value))
                    return;
                _lastLocationUpdateTime = value;
                RaisePropertyChanged();
            }
        }

        public bool ShouldShowDefaultAvatar
        {
            get => _shouldShowDefaultAvatar;
            set
            {
                if (_shouldShowDefaultAvatar == value)
                {
                    return;
                }

                _shouldShowDefaultAvatar = value;
                RaisePropertyChanged();
            }
        }

        private IAsyncCommand _ShowAccountOverviewPageCommand;

        /// <summary>
        /// The command is built on the first read and the same instance is reused afterwards.
        /// </summary>
        public IAsyncCommand ShowAccountOverviewPage => _ShowAccountOverviewPageCommand ?? (_ShowAccountOverviewPageCommand = new AsyncAwaitBestPractices.MVVM.AsyncCommand(async () => { await ExecuteShowAccountOverviewModal(); }));

        public IAsyncCommand ShowFilterCommand
        {
            get => _showFilterCommand;
            set
            {
                if (Equals(_showFilterCommand, value))
                {
                    return;
                }

                _showFilterCommand = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Computed from UserName, so the UserName setter raises this property's change
        /// notification as well.
        /// </summary>
        public bool ShowInitialsImage => string.IsNullOrEmpty(UserName);

        public IAsyncCommand ShowSearchCommand
        {
            get => _showSearchCommand;
            set
            {
                if (Equals(_showSearchCommand, value))
                {
                    return;
                }

                _showSearchCommand = value;
                RaisePropertyChanged();
            }
        }

        public string ToastBackgroundColor
        {
            get => _toastBackgroundColor;
            set
            {
                if (string.Equals(_toastBackgroundColor, value, StringComparison.Ordinal))
                    return;
                _toastBackgroundColor = value;
                RaisePropertyChanged();
            }
        }

        public bool ToastIsOpen
        {
            get => _toastIsOpen;
            set
            {
                if (_toastIsOpen == value)
                    return;
                _toastIsOpen = value;
                RaisePropertyChanged();
            }
        }

        public string ToastMessage
        {
            get => _toastMessage;
            set
            {
                if (string.Equals(_toastMessage, value, StringComparison.Ordinal))
                    return;
                _toastMessage = value;
                RaisePropertyChanged();
            }
        }

        public string UserName
        {
            get => _userName;
            set
            {
                if (string.Equals(_userName, value, StringComparison.Ordinal))
                {
                    return;
                }

                _userName = value;
                RaisePropertyChanged(nameof(ShowInitialsImage));
                RaisePropertyChanged();
            }
        }

        public string UserProfileFontFamily
        {
            get => _userProfileFontFamily;
            set
            {
                if (string.Equals(_userProfileFontFamily, value, StringComparison.Ordinal))
                {
                    return;
                }

                _userProfileFontFamily = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Serialises BusyCount updates in SetBusyFlag so that concurrent calls from background
        /// tasks do not lose increments.
        /// </summary>
        private static readonly object BusyLock = new object();
        private bool _areFiltersVisible;

        /// <summary>
        /// Number of SetBusyFlag(true) calls not yet matched by a SetBusyFlag(false); it never goes
        /// below zero.
        /// </summary>
        private int BusyCount
        {
            get { return _busyCount; }
            set
            {
                if (_busyCount == value)
                    return;
                _busyCount = value;
                RaisePropertyChanged();
            }
        }

        private bool _connectivityWarningIsVisible;
        private Position _currentPosition;
        private bool _hasUserInfo;
        private bool _isBusy;
        private bool _isRefreshing;
        private DateTime _lastLocationUpdateTime;
        private IAsyncCommand _showFilterCommand;
        private IAsyncCommand _showSearchCommand;
        private bool _shouldShowDefaultAvatar;
        private string _toastMessage;
        private int _busyCount;
        private bool _toastIsOpen;
        private string _userName;
        private string _userProfileFontFamily;

        #endregion

        #region  Methods

        public virtual void GeolocationServiceOnCurrentPositionChanged(object sender, PositionEventArgs e)
        {
            if (null != CurrentPosition && e.Position == CurrentPosition &&
                LastLocationUpdateTime < DateTime.Now - TimeSpan.FromSeconds(60))
                return;

            // Otherwise the current time is recorded and a new Position built from the event's
            // position is stored.
            LastLocationUpdateTime = DateTime.Now;
            CurrentPosition = new Position(e.Position);
        }

        public virtual async Task InitAsync(object initData)
        {
            await Task.FromResult(true);
        }

        public virtual async Task ReverseInitAsync(object returnedData)
        {
            await Task.FromResult(true);
        }

        /// <summary>
        /// The title is copied only when a page is attached. InitAsync is started on the thread
        /// pool and not awaited, so Init returns before it finishes, and UI changes made inside it
        /// need RunOnUi.
        /// </summary>
        public override void Init(object initData)
        {
            base.Init(initData);

            if (null != CurrentPage)
                CurrentPage.Title = Title;

            Task.Run(async () => { await InitAsync(initData); });
        }

        public override void ReverseInit(object returnedData)
        {
            base.ReverseInit(returnedData);
            // Same pattern as Init: ReverseInitAsync runs on the thread pool and is not awaited.
            Task.Run(async () => { await ReverseInitAsync(returnedData); });
        }

        public void GoBackHome()
        {
            CoreMethods.PopToRoot(true);
        }

        public async Task HandleError(Exception ex)
        {
            // Only logs through the resolved logger and completes at once; nothing is shown to the
            // user.
            _Logger.Report(ex);

            await Task.FromResult(true);
        }

        public bool IsLoggedIn()
        {
            // Null-safe: returns false when the preferences, the token or its flag is missing.
            return _Preferences?.AuthToken?.IsAuthenticated == true;
        }

        public void OnFiltersClosed()
        {
            // Passed to FilterViewModel as its close callback; the close work runs on the thread
            // pool.
            Task.Run(async () => { await ExecuteFilterCloseCommandAsync(); });
        }

        /// <summary>
        /// Sets a busy flag and updates IsBusy based on the number of set busy flags
        /// </summary>
        /// <param name="isBusy">is busy</param>
        public void SetBusyFlag(bool isBusy = true, string message = null)
        {
            lock (BusyLock)
            {
                // Example: two loaders call SetBusyFlag(), giving a count of 2 and IsBusy true.
                // One calls SetBusyFlag(false), giving 1, still busy. The second brings it to 0
                // and IsBusy false. An extra false call stays at 0.
                if (isBusy)
                    BusyCount++;
                else
                    BusyCount = Math.Max(BusyCount - 1, 0);

                IsBusy = BusyCount > 0;
            }

            // Runs outside the lock. Every call made while busy shows the indicator again with
            // that call's message, and the indicator is hidden whenever the count is zero after
            // the call.
            if (IsBusy)
                _busyIndicatorService?.Show(message);
            else
                _busyIndicatorService?.Hide();
        }

        public void SetupUserAvatar()
        {
            // we toggle between the font icon and the initials text based on having the necessary userinfo available
            HasUserInfo = !string.IsNullOrEmpty(_Preferences.UserInfo?.FirstName) && !string.IsNullOrEmpty(_Preferences.UserInfo?.LastName);

            UserName = HasUserInfo
                ? _Preferences.UserInfo?.FirstName + " " + _Preferences.UserInfo?.LastName
                : "\uf007";

            UserProfileFontFamily = HasUserInfo
                ? FontHelper.AppFontFamily
                : FontHelper.FontAwesomeSolidFontFamily;

            ShouldShowDefaultAvatar = string.IsNullOrEmpty(UserName);
        }

        public void TriggerPageChangedEvent(PageChangeEventArgs e)
        {
            // The new model's OnAppearing fires before the old model's OnDisappearing.
            // LastPageModel may be null, but CurrentPageModel must not be.
            e.CurrentPageModel.OnAppearing?.Invoke(e.CurrentPageModel.CurrentPage, new EventArgs());

            e.LastPageModel?.OnDisappearing?.Invoke(e.LastPageModel.CurrentPage, new EventArgs());
        }

        internal async Task ExecuteShowAccountOverviewModal()
        {
            // Task.Delay(0) gives the method an await so it fits the async command; the navigation
            // call after it is not awaited.
            await Task.Delay(0); 
            _NavigationService.GoToMyLanvilioTab();
        }

        internal async Task ShowAddSavedHomeModalPageAsync(ListingSummary listingSummary, string savedFromViewModel)
        {
            // Packs the listing id and the caller's name into the request the popup receives, so
            // listingSummary must not be null.
            var request = new AddSavedHomeUserRequest()
            {
                ListingId = listingSummary.ListingId,
                SavedFromViewModel = savedFromViewModel
            };

            await _PopupService
                .ShowPopupModalAsync<AddSavedHomeModalPage, AddSavedHomeModalViewModel>(request);
        }

        internal async Task ShowAddSavedHomeModalPageAsync(AddSavedHomeUserRequest addSavedHomeUserRequest)
        {
            await _PopupService
                .ShowPopupModalAsync<AddSavedHomeModalPage, AddSavedHomeModalViewModel>(addSavedHomeUserRequest);
        }

        internal async Task ShowFiltersForEdit(SavedSearchResponse savedSearchResponse)
        {
            // The flag stops a second filter page from being pushed while one is open.
            // OnFiltersClosed is handed over so that closing the filters clears the flag and
            // navigates back.
            if (AreFiltersVisible)
            {
                return;
            }

            AreFiltersVisible = true;
            await CoreMethods.PushViewModel<FilterViewModel>(
                new EditSavedSearchData()
                {
                    Action = OnFiltersClosed,
                    SavedSearchResponse = savedSearchResponse
                }, true);
        }

        internal async Task ShowForgotPasswordModalPageAsync()
        {
            await _PopupService.ShowPopupModalAsync<ForgotPasswordModalPage, ForgotPasswordModalViewModel>();
        }

        internal async Task ShowLoginModalPageAsync(ListingSummary listingSummary = null)
        {
            // listingSummary may be null and is passed through unchanged as the popup's init data.
            await _PopupService.ShowPopupModalAsync<LoginModalPage, LoginModalViewModel>(listingSummary);
        }

        internal async Task ShowSignupModalPageAsync()
        {
            await _PopupService.ShowPopupModalAsync<SignupModalPage, SignupModalViewModel>();
        }

        protected virtual Task RefreshData(bool force = true)
        {
            return Task.FromResult(true);
        }

        /// <summary>
        /// Started on the thread pool from ViewIsAppearing and not awaited; override it for work
        /// that should run whenever the view shows.
        /// </summary>
        protected virtual Task ViewIsAppearingAsync(object sender, EventArgs e)
        {
            return Task.FromResult(true);
        }

        protected virtual Task ViewIsDisappearingAsync(object sender, EventArgs e)
        {
            return Task.FromResult(true);
        }

        protected override void ViewIsAppearing(object sender, EventArgs e)
        {
            base.ViewIsAppearing(sender, e);

            // The position handler is added here and removed in ViewIsDisappearing, so each appear
            // and disappear pair leaves no extra subscription behind.
            _geolocationService.CurrentPositionChanged += GeolocationServiceOnCurrentPositionChanged;

            Task.Run(async () => { await ViewIsAppearingAsync(sender, e); });
        }

        protected override void ViewIsDisappearing(object sender, EventArgs e)
        {
            base.ViewIsDisappearing(sender, e);

            _geolocationService.CurrentPositionChanged -= GeolocationServiceOnCurrentPositionChanged;

            Task.Run(async () => { await ViewIsDisappearingAsync(sender, e); });
        }

        /// <summary>
        /// This is to handle an unexpected API error generically from the viewmodel
        /// </summary>
        protected async Task HandleUnexpectedApiError(bool showDialog = true, bool popToRoot = true)
        {
            if (showDialog)
            {
                // The no-connection dialog is chosen only when the connected flag is false and
                // network access is also not Internet; any other state gets the general API
                // dialog.
                if (!ConnectivityWrapper.IsConnected && ConnectivityWrapper.NetworkAccess != NetworkAccess.Internet)
                {
                    await ShowNoConnectionDialog();
                }
                else
                {
                    await ShowGeneralApiIssueDialog();
                }
            }

            // When requested, the stack is popped to the root page after any dialog has closed.
            if (popToRoot)
                await CoreMethods?.PopToRoot(true);
        }

        protected void RunOnUi(Action action)
        {
            try
            {
                // Runs the action inline when already on the main thread and otherwise queues it
                // there; the catch covers only errors raised while running inline or while
                // queuing.
                if (_MainThread.IsMainThread)
                {
                    action();
                }
                else
                {
                    _MainThread.BeginInvokeOnMainThread(action);
                }
            }
            catch (Exception e)
            {
                _Logger.Error("Error occured while attempting to put an action on the UIThread", e);
            }
        }

        protected async Task ShowGeneralApiIssueDialog()
        {
            // Both error dialogs share the same title and image and differ only in their message
            // resource.
            var popup = new LargeNotificationPopup(AppResources.TitleUhOh, AppResources.UnknownApiErrorDialogMessage,
                "NoCloud.svg");
            await _PopupService.ShowPopup(popup);
        }

        protected async Task ShowNoConnectionDialog()
        {
            var popup = new LargeNotificationPopup(AppResources.TitleUhOh, AppResources.NoConnectionMessage,
                "NoCloud.svg");
            await _PopupService.ShowPopup(popup);
        }

        #endregion

        #region Implementation

        protected readonly IDeviceInfoWrapper _DeviceInfo;
        protected readonly IMainThread _MainThread;
        protected readonly INavigationService _NavigationService;
        protected readonly IPopupService _PopupService;
        protected IBusyIndicatorService _busyIndicatorService;
        protected IGeolocationService _geolocationService;
        protected ILogger _Logger;
        protected readonly Common.Helpers.IPreferences _Preferences;
        protected readonly ISettingsService _SettingsService;
        protected Common.Helpers.IMonkeyCache Cache;
        protected Common.Helpers.IConnectivity ConnectivityWrapper;
        protected IMessagingService MessagingService;

        /// <summary>
        ///     Close the filters
        /// </summary>
        /// <returns>Task</returns>
        private async Task ExecuteFilterCloseCommandAsync()
        {
            // Clears the flag first so the show-filter paths work again, then pops the filter
            // page.
            AreFiltersVisible = false;
            await _NavigationService.GoBack(true);
        }

        /// <summary>
        ///     Show filters
        /// </summary>
        /// <returns>Task</returns>
        private async Task ExecuteShowFilterCommandAsync()
        {
            // Same guard as ShowFiltersForEdit; here the close callback is the only init data sent
            // to FilterViewModel.
            if (AreFiltersVisible)
            {
                return;
            }

            AreFiltersVisible = true;
            await CoreMethods.PushViewModel<FilterViewModel>(new Action(OnFiltersClosed), true);
        }

        private async Task ExecuteShowSearchCommandAsync()
        {
            await CoreMethods.DisplayAlert("Search", "Search", AppResources.ButtonOk);
        }

        private void HandleShowToastMessage(IMessagingService messagingService, ShowToastParams showToastParams)
        {
            // A null colour name or message keeps the current value, and the toast is opened even
            // when both are missing.
            ToastBackgroundColor =
                showToastParams.ToastBackgroundColor.ToName() ?? ToastBackgroundColor;
            ToastMessage = showToastParams.Message ?? ToastMessage;
            ToastIsOpen = true;
        }

        private void PopulateDisplayInfo()
        {
            if (_Preferences.DeviceWidth > 0.00 && _Preferences.DeviceHeight > 0.00)
            {
                // We have already set the values that we need no work here
                return;
            }

            try
            {
                var di = DeviceDisplay.MainDisplayInfo;
                _Preferences.DeviceWidth = di.Width;
                _Preferences.DeviceHeight = di.Height;
            }
            catch (Exception e)
            {
                _Logger.Error("PopulateDisplayInfo failed to get device width and height", e);
            }
        }

        #endregion
    }
}
