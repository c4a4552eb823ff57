/*
 * Receives the instantAccessKey string from a JSON response and holds no logic.
 */
using Newtonsoft.Json;

namespace CustomerApp.Common.Models
{
    public class InstantAccessResponse
    {
        [JsonProperty("instantAccessKey")]
        public string InstantAccessKey { get; set; }
    }
}
