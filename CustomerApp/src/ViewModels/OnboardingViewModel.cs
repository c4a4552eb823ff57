using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using CustomerApp.Common.Constants;
using CustomerApp.Common.Interfaces;
using CustomerApp.Common.Models;
using CustomerApp.Common.Models.Enums;
using CustomerApp.Common.Models.InstantAccess;
using Plugin.Geolocator.Abstractions;
using Xamarin.Forms;

namespace CustomerApp.ViewModels
{
    /// <summary>
    /// First run: welcome, terms, location, market, instant-access info, then the main tabs. The
    /// page's carousel shows one OnboardingSteps step at a time; this view model moves it with the
    /// OnboardingMoveNext, OnboardingMoveTo and OnboardingMarketSelected messages. The chosen
    /// market and HasStarted are kept in the preferences, so a restart opens the tabs.
    /// </summary>
    public class OnboardingViewModel : BaseViewModel
    {
        /// <summary>
        /// A market further than this from the user is not offered as the detected one.
        /// </summary>
        private const double DetectedMarketMaxKilometres = 250;

        private readonly ICustomerApiService _Api;
        private readonly IFilterRepository _filterRepository;
        private readonly IGeolocationPermissionsHelperService _geolocationPermissionsHelperService;
        private readonly IInstantAccessService _InstantAccessService;

        private IList<MarketArea> _marketAreas = new List<MarketArea>();
        private IList<string> _marketTitles;
        private string _selectedMarketTitle;
        private MarketArea _detectedMarket;
        private MarketArea _chosenMarket;
        private bool _isSignedIn;
        private bool _isInstantAccessLearnMoreShown;

        public OnboardingViewModel(ICustomerApiService api, IFilterRepository filterRepository,
            IGeolocationPermissionsHelperService geolocationPermissionsHelperService, IInstantAccessService instantAccessService)
        {
            _Api = api ?? throw new ArgumentNullException(nameof(api));
            _filterRepository = filterRepository ?? throw new ArgumentNullException(nameof(filterRepository));
            _geolocationPermissionsHelperService = geolocationPermissionsHelperService ?? throw new ArgumentNullException(nameof(geolocationPermissionsHelperService));
            _InstantAccessService = instantAccessService ?? throw new ArgumentNullException(nameof(instantAccessService));

            GetStartedCommand = new Command(ExecuteGetStarted);
            AcceptTermsCommand = new Command(ExecuteAcceptTerms);
            ShareLocationCommand = new Command(async () => await ExecuteShareLocationAsync());
            ChooseMarketCommand = new Command(() => MoveTo(OnboardingSteps.MarketLocations));
            UseDetectedMarketCommand = new Command(() => ChooseMarket(DetectedMarket, false));
            LearnMoreCommand = new Command(() => IsInstantAccessLearnMoreShown = true);
            LogInCommand = new Command(async () => await GoToAccountPageAsync<LoginViewModel>());
            SignUpCommand = new Command(async () => await GoToAccountPageAsync<SignupViewModel>());
            InstantAccessContinueCommand = new Command(async () => await ExecuteInstantAccessContinueAsync());
            NevermindCommand = new Command(() => MoveTo(OnboardingSteps.SelectedLocation));
            FinishCommand = new Command(ExecuteFinish);

            // A sign-in finished inside onboarding (the log-in page reached from sign-up) ends
            // with this message: back to the steps, where the signed-in buttons now show. Only
            // the newest onboarding listens.
            MessagingService.Unsubscribe(MessagingConstants.ResetButtonsOn_OnBoardingPage);
            MessagingService.Subscribe(MessagingConstants.ResetButtonsOn_OnBoardingPage, service => RunOnUi(async () =>
            {
                RefreshSignedIn();
                await CoreMethods.PopToRoot(false);
            }));
        }

        public ICommand GetStartedCommand { get; }

        public ICommand AcceptTermsCommand { get; }

        public ICommand ShareLocationCommand { get; }

        public ICommand ChooseMarketCommand { get; }

        public ICommand UseDetectedMarketCommand { get; }

        public ICommand LearnMoreCommand { get; }

        public ICommand LogInCommand { get; }

        public ICommand SignUpCommand { get; }

        public ICommand InstantAccessContinueCommand { get; }

        public ICommand NevermindCommand { get; }

        public ICommand FinishCommand { get; }

        /// <summary>
        /// Titles of the market areas with an enabled market, in title order.
        /// </summary>
        public IList<string> MarketTitles
        {
            get => _marketTitles;
            set
            {
                if (Equals(_marketTitles, value)) return;
                _marketTitles = value;
                RaisePropertyChanged(nameof(MarketTitles));
            }
        }

        /// <summary>
        /// Picking a title in the market list chooses that market.
        /// </summary>
        public string SelectedMarketTitle
        {
            get => _selectedMarketTitle;
            set
            {
                if (string.Equals(_selectedMarketTitle, value, StringComparison.Ordinal)) return;
                _selectedMarketTitle = value;
                RaisePropertyChanged(nameof(SelectedMarketTitle));
                var market = _marketAreas.FirstOrDefault(x => x.Title == value);
                if (market != null)
                {
                    ChooseMarket(market, true);
                }
            }
        }

        /// <summary>
        /// The market area nearest the user's location.
        /// </summary>
        public MarketArea DetectedMarket
        {
            get => _detectedMarket;
            set
            {
                if (Equals(_detectedMarket, value)) return;
                _detectedMarket = value;
                RaisePropertyChanged(nameof(DetectedMarket));
            }
        }

        public MarketArea ChosenMarket
        {
            get => _chosenMarket;
            set
            {
                if (Equals(_chosenMarket, value)) return;
                _chosenMarket = value;
                RaisePropertyChanged(nameof(ChosenMarket));
            }
        }

        /// <summary>
        /// Signed in: the instant-access step offers Continue instead of log in and sign up.
        /// </summary>
        public bool IsSignedIn
        {
            get => _isSignedIn;
            set
            {
                if (_isSignedIn == value) return;
                _isSignedIn = value;
                RaisePropertyChanged(nameof(IsSignedIn));
                RaisePropertyChanged(nameof(IsSignedOut));
            }
        }

        public bool IsSignedOut => !IsSignedIn;

        public bool IsInstantAccessLearnMoreShown
        {
            get => _isInstantAccessLearnMoreShown;
            set
            {
                if (_isInstantAccessLearnMoreShown == value) return;
                _isInstantAccessLearnMoreShown = value;
                RaisePropertyChanged(nameof(IsInstantAccessLearnMoreShown));
            }
        }

        /// <summary>
        /// The steps read the sign-in each time they appear, so one made on a page opened from them shows.
        /// </summary>
        protected override void ViewIsAppearing(object sender, EventArgs e)
        {
            base.ViewIsAppearing(sender, e);
            RefreshSignedIn();
        }

        /// <summary>
        /// Loads the market list (the same areas the housing market page offers).
        /// </summary>
        public override async Task InitAsync(object initData)
        {
            try
            {
                var marketAreas = (await _Api.GetAllMarketsAsync())
                    .Where(x => x.Markets.Any(m => m.Enabled))
                    .OrderBy(x => x.Title)
                    .ToList();
                RunOnUi(() =>
                {
                    _marketAreas = marketAreas;
                    MarketTitles = marketAreas.Select(x => x.Title).ToList();
                });
            }
            catch (Exception ex)
            {
                _Logger.Error("Error Retrieving Market List", ex);
            }
        }

        private void RefreshSignedIn()
        {
            IsSignedIn = IsLoggedIn();
        }

        private void MoveTo(OnboardingSteps step)
        {
            RunOnUi(() => MessagingService.SendMessage(MessagingConstants.OnboardingMoveTo, step));
        }

        private void ExecuteGetStarted()
        {
            // Terms already accepted (FirstLaunch false) are not asked again.
            if (_Preferences.FirstLaunch)
            {
                MessagingService.SendMessage(MessagingConstants.OnboardingMoveNext);
            }
            else
            {
                MoveTo(OnboardingSteps.LookingForHome);
            }
        }

        private void ExecuteAcceptTerms()
        {
            _Preferences.FirstLaunch = false;
            MessagingService.SendMessage(MessagingConstants.OnboardingMoveNext);
        }

        /// <summary>
        /// Asks for the location permission; with it, offers the nearest market, else the list.
        /// </summary>
        private async Task ExecuteShareLocationAsync()
        {
            SetBusyFlag(true);
            try
            {
                if (await _geolocationPermissionsHelperService.RequestGeolocationPermissionSuccessfulAsync(nameof(OnboardingViewModel)))
                {
                    await _geolocationPermissionsHelperService.RequestGeolocationPositionAsync();
                    var nearest = _marketAreas
                        .Where(x => x.Coordinates != null)
                        .Select(x => new { Market = x, Distance = _geolocationService.DistanceFromUser(new Position(x.Coordinates.Latitude, x.Coordinates.Longitude)) })
                        .OrderBy(x => x.Distance)
                        .FirstOrDefault();
                    if (nearest != null && nearest.Distance <= DetectedMarketMaxKilometres)
                    {
                        RunOnUi(() => DetectedMarket = nearest.Market);
                        MoveTo(OnboardingSteps.LocationDetected);
                        return;
                    }
                }

                MoveTo(OnboardingSteps.MarketLocations);
            }
            catch (Exception ex)
            {
                _Logger.Error("Error detecting the market", ex);
                MoveTo(OnboardingSteps.MarketLocations);
            }
            finally
            {
                SetBusyFlag(false);
            }
        }

        /// <summary>
        /// Keeps the market (as the housing market page does), then shows the instant-access
        /// step when instant access is on, else the last step. The market list's own message
        /// moves the page one step on, from the list to the instant-access step.
        /// </summary>
        private void ChooseMarket(MarketArea market, bool fromList)
        {
            if (market == null) return;

            _Preferences.CurrentMarket = market;
            _Preferences.CurrentBounds = null;
            _filterRepository.ResetFilters(false);
            ChosenMarket = market;

            if (!_SettingsService.InstantAccessEnabled)
            {
                MoveTo(OnboardingSteps.SelectedLocation);
            }
            else if (fromList)
            {
                RunOnUi(() => MessagingService.SendMessage(MessagingConstants.OnboardingMarketSelected));
            }
            else
            {
                MoveTo(OnboardingSteps.InstantAccessInfo);
            }
        }

        /// <summary>
        /// Log in or sign up for instant access. The user has started by now, so the landing page
        /// these pages configure after success is the tabs.
        /// </summary>
        private async Task GoToAccountPageAsync<T>()
        {
            _Preferences.HasStarted = true;
            await _NavigationService.GoToPage<T>(new SignupLoginData
            {
                Origin = "Onboarding",
                IsOnboardingInstantAccess = true
            });
        }

        /// <summary>
        /// Signed in: a verified identity finishes onboarding, else identity verification comes
        /// first (it opens the tabs when done).
        /// </summary>
        private async Task ExecuteInstantAccessContinueAsync()
        {
            if (_InstantAccessService.HasVerifiedIdentification())
            {
                ExecuteFinish();
                return;
            }

            _Preferences.HasStarted = true;
            await _NavigationService.GoToPage<VerifyIdentificationInfoViewModel>(new VerifyIdentificationData { IsOnboardingInstantAccess = true });
        }

        private void ExecuteFinish()
        {
            _Logger.Log("OnboardingFinished", new Dictionary<string, string> { { "market", _Preferences.CurrentMarket?.Name } });
            _Preferences.HasStarted = true;
            RunOnUi(() => MessagingService.SendMessage(MessagingConstants.ConfigureLandingPage));
        }
    }
}
