/*
 * Declares the typed settings the app keeps: the signed-in user and tokens, map state (market,
 * bounds, position), screen size, flags for first runs and one-time modals, a modal counter and
 * one sort choice per listing page. The keyed Get and Set overloads cover bool, int and string
 * values that have no property of their own, each read taking the value to return with the key.
 */
using CustomerApp.Common.Models;
using CustomerApp.Common.Models.Enums;
using Bounds = Xamarin.Forms.GoogleMaps.Bounds;
using Position = Plugin.Geolocator.Abstractions.Position;

namespace CustomerApp.Common.Helpers
{
    /// <summary>
    /// The app's settings kept on the device: typed values over the platform's key-value
    /// preferences, so they survive a restart. Clear removes them all.
    /// </summary>
    public interface IPreferences
    {
        UserInfo UserInfo { get; set; }

        AuthenticationToken AuthToken { get; set; }

        MarketArea CurrentMarket { get; set; }

        Bounds CurrentBounds { get; set; }

        /// <summary>
        /// Position is the geolocator plugin's type, through the alias above, not the map's;
        /// CurrentBounds uses the map's Bounds.
        /// </summary>
        Position CurrentPosition { get; set; }

        double DeviceHeight { get; set; }

        double DeviceWidth { get; set; }

        bool HasStarted { get; set; }

        bool FirstLaunch { get; set; }

        bool ShowAgentInstantAccessModal { get; set; }

        bool ShowFeedbackNotificationPopup { get; set; }

        bool HasAskedAboutFeedbackNotificationPopup { get; set; }

        bool ShowUserSafetyModal { get; set; }

        bool ShowBuyerInterestModal { get; set; }

        bool HasShownPortalConnectModal { get; set; }

        /// <summary>
        /// A count rather than a flag, unlike the modal settings above it.
        /// </summary>
        int RequestOfferModalCounter { get; set; }

        /// <summary>
        /// The home page and the search page each keep their own sort choice.
        /// </summary>
        SortBy HomePageSortBy { get; set; }

        SortBy SearchPageSortBy { get; set; }

        bool Get(string key, bool defaultValue);

        int Get(string key, int defaultValue);

        string Get(string key, string defaultValue);

        void Set(string key, bool value);

        void Set(string key, int value);

        void Set(string key, string value);

        void Clear();
    }
}
