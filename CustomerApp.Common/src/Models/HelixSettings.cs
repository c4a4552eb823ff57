/*
 * Settings read from JSON, each bound to its camelCase key through JsonProperty.
 */
namespace CustomerApp.Common.Models
{
    public class HelixSettings
    {
        [Newtonsoft.Json.JsonProperty("mobilePhoneVerification")]
        public string MobilePhoneVerification { get; set; }

        [Newtonsoft.Json.JsonProperty("instantAccessHours")]
        public InstantAccessHoursObj InstantAccessHours { get; set; }

        [Newtonsoft.Json.JsonProperty("instantAccessDriversLicenseConfirmationEnabled")]
        public bool InstantAccessDriversLicenseConfirmationEnabled { get; set; }

        [Newtonsoft.Json.JsonProperty("instantAccessEnabled")]
        public bool InstantAccessEnabled { get; set; }

        /// <summary>
        /// Starts at -1, so a payload without instantAccessFeedbackDelayMinutes leaves it at -1
        /// rather than 0; the key name differs from the property name.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("instantAccessFeedbackDelayMinutes")]
        public int FeedbackDelayMinutes { get; set; } = -1;

        [Newtonsoft.Json.JsonProperty("identityVerificationFriendlyPhotoErrors")]
        public IdentityVerificationFriendlyPhotoError[] IdentityVerificationFriendlyPhotoErrors { get; set; }
    }
}
