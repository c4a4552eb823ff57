/*
 * Stores app settings in the preferences store, each under a key that is mostly the property's own
 * name. Four settings also push their names to subscribers of OnPropertyChanged when set.
 * LoadHelixSettingsAsync fetches settings from the customer API and writes them through these same
 * setters, so a refresh both persists values and notifies listeners. Invalidate wipes all
 * preferences except a set FastPass-disabled flag. HandleLogout clears login data and, optionally,
 * the saved market, position and bounds.
 */
using System;
using System.Threading.Tasks;
using Concrete.Mobile.Logging.Abstractions;
using CustomerApp.Common.Helpers;
using CustomerApp.Common.Interfaces;
using CustomerApp.Common.Models;
using FreshMvvmExtended;
using Newtonsoft.Json;
using Plugin.Geolocator.Abstractions;
using Xamarin.Forms.GoogleMaps;
using IGeolocation = Xamarin.Essentials.Interfaces.IGeolocation;
using System.Reactive.Subjects;

namespace CustomerApp.Services
{
    public class SettingsService : ISettingsService
    {
        private readonly ILogger _Logger;
        private readonly IConnectivity _Connectivity;
        private readonly IGeolocation _Geolocation;
        private readonly IPreferences _Preferences;
        /// <summary>
        /// Only the setters of InstantAccessHours, InstantAccessEnabled,
        /// InstantAccessDriversLicenseConfirmationEnabled and
        /// IdentityVerificationFriendlyPhotoErrors push to this subject, each with the property
        /// name. Other setters change preferences silently.
        /// </summary>
        private readonly Subject<string> _propertyChangedSubject;
        /// <summary>
        /// Makes LoadHelixSettingsAsync skip a second call while one is awaiting the API; volatile
        /// makes the latest value visible across threads.
        /// </summary>
        private volatile bool _isRequestInProcess;

        public SettingsService(ILogger logger, IConnectivity connectivity, IGeolocation geolocation, IPreferences preferences)
        {
            _Logger = logger ?? throw new ArgumentNullException(nameof(logger));
            _Connectivity = connectivity ?? throw new ArgumentNullException(nameof(connectivity));
            _Geolocation = geolocation ?? throw new ArgumentNullException(nameof(geolocation));
            _Preferences = preferences ?? throw new ArgumentNullException(nameof(preferences));

            _propertyChangedSubject = new Subject<string>();
        }

        /// <summary>
        /// Held only in memory, unlike the other settings, so it starts false with each new
        /// instance.
        /// </summary>
        public bool IsMockLocation { get; set; }

        //Setting property so Dev team can disable Instant Access FastPass without having to ask Ops to make settings changes each time Helix environment is reset
        public bool InstantAccessFastPassDisabled
        {
            get => _Preferences.Get(nameof(InstantAccessFastPassDisabled), false);
            set => _Preferences.Set(nameof(InstantAccessFastPassDisabled), value);
        }

        public bool ShowCloseToNearbyProperty
        {
            // The key is a fixed string, unlike the nameof keys elsewhere, so renaming this
            // property keeps the stored value. Renaming a nameof-keyed property makes it read its
            // default instead.
            get => _Preferences.Get("customerapp_show_close_to_nearby_property_key", true);
            set => _Preferences.Set("customerapp_show_close_to_nearby_property_key", value);
        }

        public string MobilePhoneVerification
        {
            get => _Preferences.Get(nameof(MobilePhoneVerification), string.Empty);
            set => _Preferences.Set(nameof(MobilePhoneVerification), value);
        }

        public int FeedbackDelayMinutes
        {
            get => _Preferences.Get(nameof(FeedbackDelayMinutes), 30);
            // Non-positive values are stored as the default: 0 or -5 become 30, while 45 stays 45.
            set => _Preferences.Set(nameof(FeedbackDelayMinutes), value > 0 ? value : 30);
        }

        public bool MarketIsWithinReasonableDistance
        {
            get => _Preferences.Get(nameof(MarketIsWithinReasonableDistance), true);
            set => _Preferences.Set(nameof(MarketIsWithinReasonableDistance), value);
        }

        public InstantAccessHoursObj InstantAccessHours
        {
            get
            {
                var value = _Preferences.Get(nameof(InstantAccessHours), string.Empty);
                // Stored as JSON text and deserialized on every read, so each get returns a new
                // object.
                return JsonConvert.DeserializeObject<InstantAccessHoursObj>(value);
            }
            set
            {
                // A null value is stored as an empty string rather than as JSON.
                var stringVal = value == null ? string.Empty : JsonConvert.SerializeObject(value);
                _Preferences.Set(nameof(InstantAccessHours), stringVal);
                _propertyChangedSubject.OnNext(nameof(InstantAccessHours));
            }
        }

        public bool InstantAccessEnabled
        {
            get => _Preferences.Get(nameof(InstantAccessEnabled), false);
            set
            {
                _Preferences.Set(nameof(InstantAccessEnabled), value);
                _propertyChangedSubject.OnNext(nameof(InstantAccessEnabled));
            }
        }

        public bool InstantAccessDriversLicenseConfirmationEnabled
        {
            get => _Preferences.Get(nameof(InstantAccessDriversLicenseConfirmationEnabled), false);
            set
            {
                _Preferences.Set(nameof(InstantAccessDriversLicenseConfirmationEnabled), value);
                _propertyChangedSubject.OnNext(nameof(InstantAccessDriversLicenseConfirmationEnabled));
            }
        }

        public IdentityVerificationFriendlyPhotoError[] IdentityVerificationFriendlyPhotoErrors
        {
            get 
            {
                var value = _Preferences.Get(nameof(IdentityVerificationFriendlyPhotoErrors), string.Empty);
                // Same JSON round trip as InstantAccessHours, giving a fresh array on each read.
                return JsonConvert.DeserializeObject<IdentityVerificationFriendlyPhotoError[]>(value);
            }
            set
            {
                var stringVal = value == null ? string.Empty : JsonConvert.SerializeObject(value);
                _Preferences.Set(nameof(IdentityVerificationFriendlyPhotoErrors), stringVal);
                _propertyChangedSubject.OnNext(nameof(IdentityVerificationFriendlyPhotoErrors));
            }
        }

        public IObservable<string> OnPropertyChanged => _propertyChangedSubject;

        public void Invalidate()
        {
            // Read before Clear wipes it, so a true FastPass-disabled setting survives
            // invalidation. A false value simply falls back to its default, which is also false.
            var instantAccessFastPassDisabled = InstantAccessFastPassDisabled;

            _Preferences.Clear();

            if (instantAccessFastPassDisabled)
            {
                InstantAccessFastPassDisabled = true;
            }
        }

        public void HandleLogout(bool clearData = false)
        {
            _Preferences.UserInfo = null;
            _Preferences.AuthToken = null;
            // Reset to true on every logout, whether or not clearData is set.
            MarketIsWithinReasonableDistance = true;

            if (!clearData)
            {
                return;
            }

            _Preferences.CurrentMarket = null;
            _Preferences.CurrentPosition = null;
            _Preferences.CurrentBounds = null;
        }

        public async Task LoadHelixSettingsAsync()
        {
            // Returns at once, with nothing loaded, if a load is already running.
            if (_isRequestInProcess) return;

            // Resolved from the container at call time rather than taken through the constructor.
            var customerApi = FreshIOC.Container.Resolve<ICustomerApiService>();
            if (customerApi == null)
            {
                _Logger.Error("LoadHelixSettingsAsync: customerApi is null!");
                return;
            }

            // Set only after the API service is found, so the early return for a null service
            // leaves the flag clear.
            _isRequestInProcess = true;
            try
            {
                // The response code is discarded; a null settings object still runs every
                // assignment below, using the fallbacks.
                var (_, settingsObj) = await customerApi.GetSettings();
                InstantAccessHours = settingsObj?.InstantAccessHours;
                // Fallbacks when the settings object is missing: Instant Access off, license
                // confirmation on, and a feedback delay of 30 minutes. Hours, phone verification
                // and photo errors become null.
                InstantAccessEnabled = settingsObj?.InstantAccessEnabled ?? false;
                MobilePhoneVerification = settingsObj?.MobilePhoneVerification;
                InstantAccessDriversLicenseConfirmationEnabled = settingsObj?.InstantAccessDriversLicenseConfirmationEnabled ?? true;
                FeedbackDelayMinutes = settingsObj?.FeedbackDelayMinutes ?? 30;
                IdentityVerificationFriendlyPhotoErrors = settingsObj?.IdentityVerificationFriendlyPhotoErrors;
            }
            catch (Exception exception)
            {
                _Logger.Error("An error occurred while attempting to load helix settings", exception);
            }
            finally
            {
                // Cleared in finally so a failed request does not block later loads.
                _isRequestInProcess = false;
            }
        }
    }
}
