/*
 * Gives the app's typed settings on top of the Xamarin.Essentials preferences store. Simple values
 * map straight to Get and Set, with a default for each key. Enums are stored as their int value.
 * Object settings go through GetObject and SetObject as JSON. Each setting's key is its property
 * name, so renaming a property leaves its stored value behind.
 */
using System;
using CustomerApp.Common.Models;
using CustomerApp.Common.Models.Enums;
using Newtonsoft.Json;
using Bounds = Xamarin.Forms.GoogleMaps.Bounds;
using Position = Plugin.Geolocator.Abstractions.Position;

namespace CustomerApp.Helpers
{
    /// <summary>
    /// The app's settings over the platform preferences. Objects are kept as JSON strings; a
    /// null object removes its key.
    /// </summary>
    public class PreferencesWrapper : CustomerApp.Common.Helpers.IPreferences
    {
        private readonly Xamarin.Essentials.Interfaces.IPreferences _preferences;

        public PreferencesWrapper(Xamarin.Essentials.Interfaces.IPreferences preferences)
        {
            _preferences = preferences ?? throw new ArgumentNullException(nameof(preferences));
        }

        public UserInfo UserInfo
        {
            get => GetObject<UserInfo>(nameof(UserInfo));
            set => SetObject(nameof(UserInfo), value);
        }

        public AuthenticationToken AuthToken
        {
            get => GetObject<AuthenticationToken>(nameof(AuthToken));
            set => SetObject(nameof(AuthToken), value);
        }

        public MarketArea CurrentMarket
        {
            get => GetObject<MarketArea>(nameof(CurrentMarket));
            set => SetObject(nameof(CurrentMarket), value);
        }

        /// <summary>
        /// Kept as a boundary, since the map's bounds type has no settable properties.
        /// </summary>
        public Bounds CurrentBounds
        {
            // The stored Boundary is turned back into Bounds, and nothing stored reads as null.
            get => GetObject<Boundary>(nameof(CurrentBounds))?.ToBounds();
            // Null goes to SetObject, which removes the key.
            set => SetObject(nameof(CurrentBounds), value == null ? null : Boundary.FromBounds(value));
        }

        public Position CurrentPosition
        {
            get => GetObject<Position>(nameof(CurrentPosition));
            set => SetObject(nameof(CurrentPosition), value);
        }

        public double DeviceHeight
        {
            // Reads 0 until a size has been written.
            get => _preferences.Get(nameof(DeviceHeight), 0.0);
            set => _preferences.Set(nameof(DeviceHeight), value);
        }

        public double DeviceWidth
        {
            get => _preferences.Get(nameof(DeviceWidth), 0.0);
            set => _preferences.Set(nameof(DeviceWidth), value);
        }

        public bool HasStarted
        {
            get => Get(nameof(HasStarted), false);
            set => Set(nameof(HasStarted), value);
        }

        public bool FirstLaunch
        {
            // Defaults to true, so a fresh install counts as a first launch until this is set
            // false.
            get => Get(nameof(FirstLaunch), true);
            set => Set(nameof(FirstLaunch), value);
        }

        public bool ShowAgentInstantAccessModal
        {
            get => Get(nameof(ShowAgentInstantAccessModal), true);
            set => Set(nameof(ShowAgentInstantAccessModal), value);
        }

        public bool ShowFeedbackNotificationPopup
        {
            get => Get(nameof(ShowFeedbackNotificationPopup), true);
            set => Set(nameof(ShowFeedbackNotificationPopup), value);
        }

        public bool HasAskedAboutFeedbackNotificationPopup
        {
            get => Get(nameof(HasAskedAboutFeedbackNotificationPopup), false);
            set => Set(nameof(HasAskedAboutFeedbackNotificationPopup), value);
        }

        public bool ShowUserSafetyModal
        {
            get => Get(nameof(ShowUserSafetyModal), true);
            set => Set(nameof(ShowUserSafetyModal), value);
        }

        public bool ShowBuyerInterestModal
        {
            get => Get(nameof(ShowBuyerInterestModal), true);
            set => Set(nameof(ShowBuyerInterestModal), value);
        }

        public bool HasShownPortalConnectModal
        {
            get => Get(nameof(HasShownPortalConnectModal), false);
            set => Set(nameof(HasShownPortalConnectModal), value);
        }

        public int RequestOfferModalCounter
        {
            // Reads 0 when never written.
            get => Get(nameof(RequestOfferModalCounter), 0);
            set => Set(nameof(RequestOfferModalCounter), value);
        }

        public SortBy HomePageSortBy
        {
            // Kept as the enum's int, and reads Recommended when nothing is stored. For example, a
            // stored 0 reads back as whichever SortBy member has value 0.
            get => (SortBy)Get(nameof(HomePageSortBy), (int)SortBy.Recommended);
            set => Set(nameof(HomePageSortBy), (int)value);
        }

        public SortBy SearchPageSortBy
        {
            get => (SortBy)Get(nameof(SearchPageSortBy), (int)SortBy.Recommended);
            set => Set(nameof(SearchPageSortBy), (int)value);
        }

        /// <summary>
        /// These overloads are public, so other code can store its own keys next to the named
        /// settings.
        /// </summary>
        public bool Get(string key, bool defaultValue) => _preferences.Get(key, defaultValue);

        public int Get(string key, int defaultValue) => _preferences.Get(key, defaultValue);

        public string Get(string key, string defaultValue) => _preferences.Get(key, defaultValue);

        public void Set(string key, bool value) => _preferences.Set(key, value);

        public void Set(string key, int value) => _preferences.Set(key, value);

        public void Set(string key, string value) => _preferences.Set(key, value);

        /// <summary>
        /// Removes every key, object settings included, so afterwards each property reads its
        /// default again.
        /// </summary>
        public void Clear() => _preferences.Clear();

        private T GetObject<T>(string key) where T : class
        {
            // A missing key reads as null, and so does an empty string, which is never parsed.
            var json = _preferences.Get(key, (string)null);
            return string.IsNullOrEmpty(json) ? null : JsonConvert.DeserializeObject<T>(json);
        }

        private void SetObject<T>(string key, T value) where T : class
        {
            // Null removes the key instead of storing "null", so the getter then reads null again.
            if (value == null)
            {
                _preferences.Remove(key);
                return;
            }

            _preferences.Set(key, JsonConvert.SerializeObject(value));
        }
    }
}
