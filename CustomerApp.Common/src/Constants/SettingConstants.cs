/*
 * Holds the key names under which settings and tokens are stored. The type is a struct, yet it is
 * used only for its constants, which are reached through the type name without creating an
 * instance. Keys with the customerapp_ prefix mark values the app persists locally, such as
 * tokens, user info, the market and modal flags.
 */
using System.Diagnostics.CodeAnalysis;

namespace CustomerApp.Common.Constants
{
    [ExcludeFromCodeCoverage]
    public struct SettingConstants
    {
        /// <summary>
        /// The three token keys are kept next to each other: the refresh token, the access token's
        /// expiry, and the time the refresh token was last updated.
        /// </summary>
        public const string RefreshTokenKey = "customerapp_refresh_token_key";
        public const string ExpiresIn = "customerapp_access_token_expires_in";
        public const string LastUpdatedRefreshTokenTimeKey = "customerapp_last_updated_refresh_token_time_key";
        public const string UserInfoKey = "customerapp_user_info";
        public const string CurrentMarketKey = "customerapp_current_market";
        public const string ShowUserSafetyModalKey = "customerapp_show_user_safety_modal";
        public const string ShowCloseToNearbyPropertyKey = "customerapp_show_close_to_nearby_property_key";
        /// <summary>
        /// This key and most of the ones below it have no prefix and are equal to their
        /// identifiers. MobilePhoneVerification spells out the same text as a literal.
        /// </summary>
        public const string MarketIsWithinReasonableDistance = nameof(MarketIsWithinReasonableDistance);
        public const string HasVerifiedIdKey = "customerapp_has_verified_id_key";
        public const string InstantAccessHours = nameof(InstantAccessHours);
        public const string MobilePhoneVerification = "MobilePhoneVerification";
        public const string InstantAccessDriversLicenseConfirmationEnabled = nameof(InstantAccessDriversLicenseConfirmationEnabled);
        public const string InstantAccessEnabled = nameof(InstantAccessEnabled);
        public const string FeedbackDelayMinutes = nameof(FeedbackDelayMinutes);
        public const string IdentityVerificationFriendlyPhotoErrors = nameof(IdentityVerificationFriendlyPhotoErrors);
    }
}
