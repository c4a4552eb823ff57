/*
 * Reads settings from JSON: a mobile phone verification value and a nested object with the start
 * and end of instant-access hours. All three values stay as strings and are not parsed here.
 */
using Newtonsoft.Json;

namespace CustomerApp.Common.Models
{
    public class Settings
    {
        [JsonProperty("mobilePhoneVerification")]
        public string MobilePhoneVerification { get; set; }

        [JsonProperty("instantAccessHours")]
        public InstantAccessHoursObj InstantAccessHours { get; set; }
    }

    public class InstantAccessHoursObj
    {
        [JsonProperty("instantAccessStart")]
        public string InstantAccessStart { get; set; }

        [JsonProperty("instantAccessEnd")]
        public string InstantAccessEnd { get; set; }
    }
}
