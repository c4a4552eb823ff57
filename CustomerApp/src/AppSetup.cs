/*
 * Sets up the app's services at startup: a lazily created single instance registers platform
 * services, plugins, repositories, API services and Refit REST clients in the FreshIOC container,
 * and prepares the MonkeyCache storage. PreInit prepares the cache, Init fills the container, and
 * OnStart reads stored user details from it, so OnStart depends on Init having run. The Refit
 * clients share one serializer and authentication setup, and look up the current access token and
 * HTTP handler from the container each time they need them.
 */
using System;
using CustomerApp.Common.Api;
using CustomerApp.Common.Converters;
using CustomerApp.Common.Helpers;
using CustomerApp.Common.Interfaces;
using CustomerApp.Converters;
using CustomerApp.Helpers;
using CustomerApp.Services;
using CustomerApp.Services.Logging;
using Concrete.Mobile.BlobStorage;
using Concrete.Mobile.Geolocation;
using Concrete.Mobile.Geolocation.Abstractions;
using Concrete.Mobile.Logging.Abstractions;
using Concrete.Mobile.Media;
using FormsToolkit;
using FreshMvvmExtended;
using IdentityModel.Client;
using MonkeyCache;
using MonkeyCache.SQLite;
using Plugin.DeviceOrientation;
using Plugin.DeviceOrientation.Abstractions;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Refit;
using Rg.Plugins.Popup.Contracts;
using Rg.Plugins.Popup.Services;
using UXDivers.Grial;
using Xamarin.Forms;
using AppCenter = CustomerApp.Helpers.AppCenterHelper;
using Microsoft.Extensions.Options;
using System.Net.Http;
using System.IO.Abstractions;

namespace CustomerApp
{
    public class AppSetup : IAppSetup
    {
        private AppSetup()
        {
        }

        /// <summary>
        /// Every caller gets the same object; Lazy builds it on first access, with thread-safe
        /// initialization by default.
        /// </summary>
        public static IAppSetup Instance => LazyInstance.Value;

        private static readonly Lazy<IAppSetup> LazyInstance = new Lazy<IAppSetup>(() =>
        {
            return new AppSetup();
        });

        /// <summary>
        /// A new settings object is built on each read, so each client created in InitDI gets its
        /// own copy. Property names are camel-cased, and dates are written in ISO format.
        /// DateParseHandling.None keeps date strings from being turned into DateTime while reading,
        /// so the two custom converters receive the raw JSON values.
        /// </summary>
        private RefitSettings BuyApiCustomRefitSettings => new RefitSettings
        {
            ContentSerializer = new NewtonsoftJsonContentSerializer(
                new Newtonsoft.Json.JsonSerializerSettings()
                {
                    ContractResolver = new Newtonsoft.Json.Serialization.CamelCasePropertyNamesContractResolver(),
                    DateFormatHandling = Newtonsoft.Json.DateFormatHandling.IsoDateFormat,
                    DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Include,
                    DateParseHandling = Newtonsoft.Json.DateParseHandling.None,
                    Converters = { new FixedIsoDateTimeOffsetConverter(), new DispositionIdConverter() }
                }
            ),
            AuthorizationHeaderValueGetter = async (request, cancellationToken) => await FreshIOC.Container.Resolve<IAuthenticationService>().GetAccessToken(),
            HttpMessageHandlerFactory = () => FreshTinyIOCBuiltIn.Current.Resolve<HttpMessageHandler>()
        };

        /// <summary>
        /// Only builds the container; storage setup happens separately in PreInit.
        /// </summary>
        public virtual void Init(string environmentArgs = null)
        {
            InitDI(environmentArgs);
        }

        public void OnResume()
        {

        }

        public void OnSleep()
        {
        }

        public void OnStart()
        {
            // Resolves the preferences wrapper registered in InitDI. When no user info is stored,
            // a null email is passed.
            AppCenter.Init(FreshMvvmExtended.FreshIOC.Container.Resolve<IPreferences>().UserInfo?.Email);
        }

        /// <summary>
        /// Static and kept out of InitDI, so the logger is registered only when a caller invokes
        /// this.
        /// </summary>
        public static void SetupLogger()
        {
            FreshIOC.Container.Register<ILogger, AppCenterLogger>();
        }

        public void PreInit()
        {
            InitStorage();
        }

        /// <summary>
        /// Type-to-type registrations are built by the container when resolved. Instance
        /// registrations always hand back the exact object given here.
        /// </summary>
        protected virtual void InitDI(string environmentArgs = null)
        {
            FreshIOC.Container.Register<Xamarin.Essentials.Interfaces.IConnectivity, Xamarin.Essentials.Implementation.ConnectivityImplementation>();
            FreshIOC.Container.Register<Xamarin.Essentials.Interfaces.ISecureStorage, Xamarin.Essentials.Implementation.SecureStorageImplementation>();
            FreshIOC.Container.Register<Xamarin.Essentials.Interfaces.IPreferences, Xamarin.Essentials.Implementation.PreferencesImplementation>();
            FreshIOC.Container.Register<Xamarin.Essentials.Interfaces.IMainThread, Xamarin.Essentials.Implementation.MainThreadImplementation>();
            FreshIOC.Container.Register<Xamarin.Essentials.Interfaces.IShare, Xamarin.Essentials.Implementation.ShareImplementation>();
            FreshIOC.Container.Register<Xamarin.Essentials.Interfaces.IBrowser, Xamarin.Essentials.Implementation.BrowserImplementation>();
            FreshIOC.Container.Register<Xamarin.Essentials.Interfaces.ILauncher, Xamarin.Essentials.Implementation.LauncherImplementation>();
            FreshIOC.Container.Register<Xamarin.Essentials.Interfaces.IGeolocation, Xamarin.Essentials.Implementation.GeolocationImplementation>();
            FreshIOC.Container.Register<Xamarin.Essentials.Interfaces.IDeviceInfo, Xamarin.Essentials.Implementation.DeviceInfoImplementation>();
            // Barrel.Current is captured here, so the application id and cache path from
            // InitStorage should already be set.
            FreshIOC.Container.Register<IBarrel>(Barrel.Current);
            FreshIOC.Container.Register<IPermissions>(CrossPermissions.Current);
            FreshIOC.Container.Register<IMedia>(CrossMedia.Current);
            FreshIOC.Container.Register<Plugin.DeviceOrientation.Abstractions.IDeviceOrientation>(CrossDeviceOrientation.Current);
            // These three calls depend on DependencyService having the platform implementations.
            // If a locator is missing, reading .Service on the result fails.
            FreshIOC.Container.Register<IBusyIndicatorService>(DependencyService.Get<IBusyIndicatorService>(DependencyFetchTarget.GlobalInstance));
            FreshIOC.Container.Register<ICultureService>(DependencyService.Get<ICultureServiceLocator>(DependencyFetchTarget.GlobalInstance).Service);
            FreshIOC.Container.Register<UXDivers.Grial.IDeviceOrientation>(DependencyService.Get<IDeviceOrientationServiceLocator>(DependencyFetchTarget.GlobalInstance).Service);
            FreshIOC.Container.Register<IPopupNavigation>(PopupNavigation.Instance);
            FreshIOC.Container.Register<IMonkeyCache, MonkeyCacheWrapper>();
            FreshIOC.Container.Register<CustomerApp.Common.Helpers.IConnectivity, ConnectivityWrapper>();
            FreshIOC.Container.Register<CustomerApp.Common.Helpers.IPreferences, PreferencesWrapper>();
            FreshIOC.Container.Register<IPlatformHelpers, PlatformHelpers>();
            FreshIOC.Container.Register<ICrossPermissions, CrossPermissionsWrapper>();
            FreshIOC.Container.Register<CustomerApp.Common.Helpers.ICrossDeviceOrientation, CrossDeviceOrientationWrapper>();
            FreshIOC.Container.Register<IDeviceInfoWrapper, DeviceInfoWrapper>();
            FreshIOC.Container.Register<ICustomerApiService, CustomerApiService>();
            FreshIOC.Container.Register<INavigationService, NavigationService>();
            FreshIOC.Container.Register<IPlaces, PlacesService>();
            // Only these two repositories are marked singletons, so every consumer shares the same
            // search request and filter state.
            FreshIOC.Container.Register<IListingsSearchRequestRepository, ListingsSearchRequestRepository>().AsSingleton();
            FreshIOC.Container.Register<IFilterRepository, FiltersRepository>().AsSingleton();
            FreshIOC.Container.Register<IListingRepository, ListingRepository>();
            FreshIOC.Container.Register<ISettingsService, SettingsService>();
            // Registers default media options, wrapped so consumers can take
            // IOptions<MediaServiceOptions>.
            FreshIOC.Container.Register<IOptions<MediaServiceOptions>>(Options.Create(new MediaServiceOptions()));
            FreshIOC.Container.Register<ICrossMedia, CrossMediaWrapper>();
            FreshIOC.Container.Register<IBlobStorageService, AzureBlobStorageService>();
            FreshIOC.Container.Register<ITokenService, TokenService>();
            FreshIOC.Container.Register<IAuthenticationService, AuthenticationService>();
            FreshIOC.Container.Register<IMessagingService>(MessagingService.Current);
            // A single handler instance is registered, and the Refit handler factory resolves it.
            FreshIOC.Container.Register<HttpMessageHandler>(new HttpClientHandler());
            FreshIOC.Container.Register<IFileSystem>(new FileSystem());
            FreshIOC.Container.Register<IPopupService, PopupService>();
            FreshIOC.Container.Register<IInstantAccessService, InstantAccessService>();
            FreshIOC.Container.Register<IOpportunitiesApiService, OpportunitiesApiService>();
            FreshIOC.Container.Register<IShowingsService, ShowingsService>();
            FreshIOC.Container.Register<ISharingService, SharingService>();
            FreshIOC.Container.Register<IFormsApiService, FormsApiService>();
            FreshIOC.Container.Register<IListingsApiService, ListingsApiService>();
            FreshIOC.Container.Register<IGeolocationPermissionsHelperService, GeolocationPermissionsHelperService>();
            // Each client gets its base address from ApiHelper and its own copy of the shared
            // settings, so all five serialize and authenticate the same way.
            FreshIOC.Container.Register<ICustomerAppApi>(RestService.For<ICustomerAppApi>(ApiHelper.CustomerApiEndpoint, BuyApiCustomRefitSettings));
            FreshIOC.Container.Register<IListingsApi>(RestService.For<IListingsApi>(ApiHelper.CustomerListingsEndpoint, BuyApiCustomRefitSettings));
            FreshIOC.Container.Register<ICustomerAppAuthApi>(RestService.For<ICustomerAppAuthApi>(ApiHelper.CustomerAuthEndpoint, BuyApiCustomRefitSettings));
            FreshIOC.Container.Register<IOpportunitiesApi>(RestService.For<IOpportunitiesApi>(ApiHelper.OpportunitiesEndpoint, BuyApiCustomRefitSettings));
            FreshIOC.Container.Register<IFormsApi>(RestService.For<IFormsApi>(ApiHelper.FormsApiEndpoint, BuyApiCustomRefitSettings));
            FreshIOC.Container.Register<IGeolocator>(CrossGeolocator.Current);
            FreshIOC.Container.Register<IGeolocationService, GeolocationService>();
            FreshIOC.Container.Register<IFavorites, FavoritesRepository>();
            FreshIOC.Container.Register<IInterestedRepository, InterestedRepository>();
            FreshIOC.Container.Register<IRenewals, RenewalRequestRepository>();

            // Lock screen to portrait
            FreshIOC.Container.Resolve<CustomerApp.Common.Helpers.ICrossDeviceOrientation>().LockOrientation(DeviceOrientations.Portrait);
        }

        /// <summary>
        /// The empty-id check makes this setup run once per process, even if PreInit is called
        /// again.
        /// </summary>
        protected virtual void InitStorage()
        {
            if (string.IsNullOrEmpty(Barrel.ApplicationId))
            {
                Barrel.ApplicationId = "LanvilioCustomerApp";
                // The base path must be set before Barrel.Current is first used, because the cache
                // location comes from it.
                BarrelUtils.SetBaseCachePath(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData));
                // Removes expired cache entries at startup so stale data is not served after a
                // restart.
                Barrel.Current.EmptyExpired();
            }
        }
    }
}
