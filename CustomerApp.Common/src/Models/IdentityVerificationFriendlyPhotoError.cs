/*
 * Holds an image error code and message from a photo check, read from the JSON keys imageErrorCode
 * and imageErrorMessage.
 */
using Newtonsoft.Json;

namespace CustomerApp.Common.Models
{
    public class IdentityVerificationFriendlyPhotoError
    {
        [JsonProperty("imageErrorCode")]
        public string ImageErrorCode { get; set; }

        [JsonProperty("imageErrorMessage")]
        public string ImageErrorMessage { get; set; }
    }
}
