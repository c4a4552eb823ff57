/*
 * Builds the Xamarin.Forms application object and decides which root page it shows. The
 * constructor runs AppSetup pre-init and init around XAML loading, subscribes to the
 * "ConfigureLandingPage" message and picks the first page. ConfigureLandingPage shows an
 * onboarding navigation stack or the tabbed main container, depending on the HasStarted
 * preference. SetupMainTabs builds the tabs, styles them per platform and registers the container
 * for navigation. The lifecycle overrides start or stop geolocation listening, reload settings
 * and, when user info exists, show a feedback popup for recent showings; the backdoor methods set
 * preferences or log in from JSON strings.
 */
using System;
using System.Linq;
using Refit;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using System.Threading.Tasks;
using System.Diagnostics.CodeAnalysis;

using Concrete.Mobile.Geolocation.Abstractions;
using FormsToolkit;
using FreshMvvmExtended;
using CustomerApp.Common.Models;
using CustomerApp.CustomControls;
using CustomerApp.Common.Interfaces;
using CustomerApp.Helpers.Fonts;
using CustomerApp.Common.Helpers;
using CustomerApp.Helpers;
using CustomerApp.ViewModels;
using CustomerApp.Common.Models.InstantAccess;
using Xamarin.Essentials.Interfaces;
using Resx = CustomerApp.Resx;
using IPreferences = CustomerApp.Common.Helpers.IPreferences;

namespace CustomerApp
{
    [ExcludeFromCodeCoverage]
    public partial class App : Application
    {
        /// <summary>
        /// Static so other code can reach the current tab container; SetupMainTabs replaces it with
        /// a new instance each time it runs, and that new instance also becomes MainPage.
        /// </summary>
        public static FreshIconTabbedNavigationContainer FreshTabNavContainer { get; set; }

        /// <summary>
        /// Each of these properties resolves from the FreshIOC container on every read, so the App
        /// instance never stores a service reference.
        /// </summary>
        private IAuthenticationService _AuthenticationService => FreshIOC.Container.Resolve<IAuthenticationService>();
        private IGeolocation _Geolocation => FreshIOC.Container.Resolve<IGeolocation>();
        private IGeolocationService _GeolocationService => FreshIOC.Container.Resolve<IGeolocationService>();
        private INavigationService _NavigationService => FreshIOC.Container.Resolve<INavigationService>();
        private ICrossPermissions _Permissions => FreshIOC.Container.Resolve<ICrossPermissions>();
        private IPopupService _PopupService => FreshIOC.Container.Resolve<IPopupService>();
        private ISettingsService _SettingsService => FreshIOC.Container.Resolve<ISettingsService>();
        private IShowingsService _ShowingsService => FreshIOC.Container.Resolve<IShowingsService>();

        /// <summary>
        /// Builds a new RefitSettings on every read: camel-case JSON property names, default values
        /// written rather than omitted, ISO dates, and an authorization header whose value is
        /// fetched from the authentication service's access token for each request.
        /// </summary>
        private RefitSettings CustomRefitSettings
        {
            get
            {
                return new RefitSettings
                {
                    ContentSerializer = new NewtonsoftJsonContentSerializer(new JsonSerializerSettings
                    {
                        ContractResolver = new Newtonsoft.Json.Serialization.CamelCasePropertyNamesContractResolver(),
                        DefaultValueHandling = DefaultValueHandling.Include,
                        DateFormatHandling = DateFormatHandling.IsoDateFormat
                    }),
                    AuthorizationHeaderValueGetter = async (request, cancellationToken) => await FreshIOC.Container.Resolve<IAuthenticationService>().GetAccessToken()
                };
            }
        }

        /// <summary>
        /// PreInit runs before InitializeComponent, and Init runs after it and after version
        /// tracking; the string resources and the message subscription are in place before
        /// InitNavigation builds the first page.
        /// </summary>
        public App()
        {
            AppSetup.Instance.PreInit();

            InitializeComponent();
            VersionTracking.Track();
            
            AppSetup.Instance.Init();
            
            // Stores the generated resource class in the application resource dictionary under the
            // key DefaultStringResources.
            base.Resources["DefaultStringResources"] = new Resx.AppResources();

            SetupMessaging();
            InitNavigation();
        }

        /// <summary>
        /// Sets the main page of the app.
        /// Shows the onboarding stack until the user has started,
        /// otherwise the main tabs.
        /// </summary>
        public void ConfigureLandingPage()
        {
            // Only a false HasStarted shows onboarding; true goes to SetupMainTabs.
            if (FreshIOC.Container.Resolve<IPreferences>().HasStarted == false)
            {
                // The mapper is set here too because this method also runs from the message
                // handler and the backdoors, not only from InitNavigation.
                FreshViewModelResolver.ViewModelMapper = new CustomViewModelMapper();
                // The second argument names this navigation container OnboardingStack.
                var landingPage = new FreshNavigationContainer(FreshViewModelResolver.ResolveViewModel<OnboardingViewModel>(), "OnboardingStack");
                MainPage = landingPage;
            }
            else
            {
                SetupMainTabs();
            }
        }
        
        /// <summary>
        /// Sets up the user preferences to bypass the onboarding screen.
        /// </summary>
        public void HandleBypassOnboardingBackdoor(string marketObj)
        {
            try 
            {
                var settings = FreshIOC.Container.Resolve<IPreferences>();
                // HasStarted is set before the market JSON is parsed, so malformed JSON throws
                // into the catch with HasStarted already true and the page not rebuilt.
                settings.HasStarted = true;
                settings.CurrentMarket = JsonConvert.DeserializeObject<MarketArea>(marketObj);
                System.Console.WriteLine($"===>>> Using Market: {settings?.CurrentMarket?.Name}");

                // With HasStarted now true, this rebuild always leads to SetupMainTabs.
                ConfigureLandingPage();
            } 
            catch (Exception e) 
            {
                System.Console.WriteLine("HandleBypassOnboardingBackdoor Error bypassing onboarding backdoor", e);
            }
        }
        
        /// <summary>
        /// Sets up the user preferences to bypass the terms screen.
        /// </summary>
        public void HandleBypassTermsBackdoor()
        {
            try
            {
                var settings = FreshIOC.Container.Resolve<IPreferences>();
                // ConfigureLandingPage reads only HasStarted, so clearing FirstLaunch does not
                // change which kind of page the rebuild shows.
                settings.FirstLaunch = false;
                
                ConfigureLandingPage();
            }
            catch (Exception e)
            {
                System.Console.WriteLine("HandleBypassTermsBackdoor Error bypassing terms backdoor", e);
            }
        }
        
        /// <summary>
        /// Attempts to login the user.
        /// </summary>
        public void HandleLoginBackdoor(string loginObj) 
        {
            try {
                // Any failure in parsing or login ends in the catch, including a JSON "null"
                // string that leaves loginRequest null and then throws on the Email read.
                var loginRequest = JsonConvert.DeserializeObject<BackdoorLoginRequest>(loginObj);
                var _authService = FreshIOC.Container.Resolve<IAuthenticationService>();

                // Runs the async login on a pool thread and blocks until it finishes, so the
                // method returns only after login completes; a failure surfaces from Wait as an
                // AggregateException.
                Task.Run(async () => await _authService.Login(new TokenRequest
                {
                    UserName = loginRequest.Email,
                    Password = loginRequest.Password,
                }, true)).Wait();
            } 
            catch (Exception e)
            {
                System.Console.WriteLine("HandleLoginBackdoor Error handling login backdoor", e);
            }
        }
        
        /// <summary>
        /// Sets up the tabs for the main page so the use can navigate around the floating
        /// map window.
        /// </summary>
        public void SetupMainTabs()
        {
            FreshTabNavContainer = new FreshIconTabbedNavigationContainer();
            // Each tab gets a title, an icon font glyph with its font family, a null fourth
            // argument and a page name.
            FreshTabNavContainer.AddTab<SearchViewModel>(Resx.AppResources.TabTitleListings, "\uF349", FontHelper.MaterialCommunityFontFamily, null, "SearchPage");
            FreshTabNavContainer.AddTab<SavedHomesViewModel>("Saved Homes", "\uF6A0", FontHelper.MaterialCommunityFontFamily, null, "SavedHomesPage");
            FreshTabNavContainer.AddTab<SavedSearchesViewModel>("Saved Searches", "\uF4D2", FontHelper.MaterialCommunityFontFamily, null, "SavedSearchesPage");
            FreshTabNavContainer.AddTab<AccountOverviewViewModel>(Resx.AppResources.TabTitleMyLanvilio, "\uF004", FontHelper.MaterialCommunityFontFamily, null, "MyLanvilioPage");
            // Search is selected after all four tabs exist, so the container opens on that tab.
            FreshTabNavContainer.SwitchSelectedRootViewModel<SearchViewModel>();

            SetupPagesToLazyLoad();

            // Every platform whose name is not "iOS" takes the second branch.
            if (Device.RuntimePlatform == "iOS")
            {
                // iOS
                FreshTabNavContainer.On<Xamarin.Forms.PlatformConfiguration.iOS>().Element.BarBackgroundColor = Color.White;
                FreshTabNavContainer.On<Xamarin.Forms.PlatformConfiguration.iOS>().Element.SelectedTabColor = Color.FromHex("FF2C7AA0");
                FreshTabNavContainer.On<Xamarin.Forms.PlatformConfiguration.iOS>().Element.UnselectedTabColor = Color.Silver;
            }
            else
            {
                // Android
                FreshTabNavContainer.On<Xamarin.Forms.PlatformConfiguration.Android>().Element.BarBackgroundColor = Color.White;
                FreshTabNavContainer.On<Xamarin.Forms.PlatformConfiguration.Android>().Element.UnselectedTabColor = Color.Silver;
                FreshTabNavContainer.On<Xamarin.Forms.PlatformConfiguration.Android>().Element.SelectedTabColor = Color.FromHex("FF2C7AA0");
                // Bottom placement puts the Android tab bar under the content, and disabling swipe
                // paging stops horizontal swipes from switching tabs.
                Xamarin.Forms.PlatformConfiguration.AndroidSpecific.TabbedPage.SetToolbarPlacement(FreshTabNavContainer.On<Xamarin.Forms.PlatformConfiguration.Android>(), Xamarin.Forms.PlatformConfiguration.AndroidSpecific.ToolbarPlacement.Bottom);
                Xamarin.Forms.PlatformConfiguration.AndroidSpecific.TabbedPage.DisableSwipePaging(FreshTabNavContainer.On<Xamarin.Forms.PlatformConfiguration.Android>());
                // Effect.Resolve looks the effect up by its full registered name.
                FreshTabNavContainer.Effects.Add(Xamarin.Forms.Effect.Resolve("com.lanvilio.mobileapp.NoShiftEffect"));
            }

            // Registered under the default navigation service name so FreshMvvm page-model
            // navigation goes through this tab container.
            FreshIOC.Container.Register<IFreshNavigationService>(FreshTabNavContainer, "DefaultNavigationServiceName");
            MainPage = FreshTabNavContainer;
        }

        /// <summary>
        /// Adds further view models with display names to the tab container; it must run after
        /// FreshTabNavContainer is assigned, or it throws NullReferenceException.
        /// </summary>
        public void SetupPagesToLazyLoad()
        {
            FreshTabNavContainer.AddPage<ConnectWithUsViewModel>("About Page");
            FreshTabNavContainer.AddPage<ConfirmEmailViewModel>("Confirm Email");
            FreshTabNavContainer.AddPage<DispositionDetailsViewModel>("Home Details");
            FreshTabNavContainer.AddPage<FilterViewModel>("Filter");
            FreshTabNavContainer.AddPage<ForgotPasswordModalViewModel>("Forgot Password");
            FreshTabNavContainer.AddPage<HousingMarketViewModel>("Housing Market");
            FreshTabNavContainer.AddPage<ResetPasswordViewModel>("Reset Password");
            FreshTabNavContainer.AddPage<UpdateOrChangePasswordViewModel>("Update Password");
            FreshTabNavContainer.AddPage<ProfileSettingsViewModel>("Update Profile");
            FreshTabNavContainer.AddPage<AccountOverviewViewModel>("My Lanvilio");
            FreshTabNavContainer.AddPage<AddPhotosViewModel>("Choose a Category");
            FreshTabNavContainer.AddPage<PhotoUploadViewModel>("Upload Photo");
            FreshTabNavContainer.AddPage<VerifyIdentificationInfoViewModel>("Verify Identification Information");
            FreshTabNavContainer.AddPage<VerifyIdentificationViewModel>("Verify Identification");
        }

        protected override void OnAppLinkRequestReceived(Uri uri)
        {
            // The navigation service handles the deep link before the base handler runs.
            _NavigationService.ProcessDeepLink(uri);
            base.OnAppLinkRequestReceived(uri);
        }

        protected override void OnResume()
        {
            // Unsubscribing first leaves a single handler after the constructor's subscription, so
            // one message calls ConfigureLandingPage once.
            MessagingService.Current.Unsubscribe("ConfigureLandingPage");
            MessagingService.Current.Subscribe("ConfigureLandingPage", (service) =>
            {
                ConfigureLandingPage();
            });

            // OnResumeAsync is started on a pool thread and not awaited, so OnResume returns at
            // once and exceptions from it are not observed here.
            Task.Run(async () => await OnResumeAsync());
        }

        protected override void OnSleep()
        {
            // While the app sleeps, the message is ignored until OnResume subscribes again.
            MessagingService.Current.Unsubscribe("ConfigureLandingPage");
            Task.Run(async () => await OnSleepAsync());
        }

        protected override void OnStart()
        {
            base.OnStart();
            AppSetup.Instance.OnStart();
            Task.Run(async () => await OnStartAsync());
        }

        protected async Task OnResumeAsync()
        {
            // Listening restarts only with permission; the settings reload and the feedback check
            // run either way.
            if(await _Permissions.HasGeolocationPermissionAsync())
            { 
                await _GeolocationService.StartListening();
            }

            await _SettingsService.LoadHelixSettingsAsync();

            // Non-null user info is treated as a signed-in user, and only then does the feedback
            // check run.
            if (await _AuthenticationService.GetUserInfoAsync() != null)
            {
                await CheckForMissingShowingFeedback();
            }
        }

        protected async Task OnSleepAsync()
        {
            await _GeolocationService.StopListening();
        }

        protected async Task OnStartAsync()
        {
            Location location = null;
            // Without permission, IsMockLocation keeps its earlier value.
            if ((await _Permissions.HasGeolocationPermissionAsync()))
            {
                try 
                {
                    await _GeolocationService.StartListening();
                    // Lowest accuracy with a five-second timeout; a failure in either call is
                    // swallowed and leaves location null.
                    location = await _Geolocation.GetLocationAsync(new GeolocationRequest(GeolocationAccuracy.Lowest, TimeSpan.FromSeconds(5)));
                }
                catch
                { 
                }
                // A null location counts as mocked; for example, a timeout gives null, so
                // IsMockLocation becomes true, while a real fix copies IsFromMockProvider.
                _SettingsService.IsMockLocation = location?.IsFromMockProvider ?? true;
            }

            // Settings load before HandleStartupAuth runs, and ConfigureAwait(false) lets the rest
            // continue without returning to the captured context.
            await _SettingsService.LoadHelixSettingsAsync().ConfigureAwait(false);
            await _AuthenticationService.HandleStartupAuth();

            if (await _AuthenticationService.GetUserInfoAsync().ConfigureAwait(false) != null)
            {
                await CheckForMissingShowingFeedback();
            }
        }

        private async Task CheckForMissingShowingFeedback()
        { 
            // Gets showings recent enough for feedback, using the configured delay in minutes;
            // with zero records no popup is shown, otherwise the popup gets the count and the
            // first record.
            var showingRecords = _ShowingsService.GetRecentShowingsForFeedback(_SettingsService.FeedbackDelayMinutes);
            var showingCount = showingRecords.Count;
            if (showingCount > 0)
            {
                await _PopupService.DisplayFeedbackNotificationPopup(showingCount, showingRecords?.FirstOrDefault());
            }
        }

        private void InitNavigation() 
        {
            FreshViewModelResolver.ViewModelMapper = new CustomViewModelMapper();
            // The mapper is set before ConfigureLandingPage, so the first page resolves its view
            // models through CustomViewModelMapper.
            ConfigureLandingPage();
        }

        private void SetupMessaging()
        {
            // Clearing any earlier subscription before subscribing keeps one handler for this
            // message name.
            MessagingService.Current.Unsubscribe("ConfigureLandingPage");
            MessagingService.Current.Subscribe("ConfigureLandingPage", (service) =>
            {
                ConfigureLandingPage();
            });
        }
    }
}
