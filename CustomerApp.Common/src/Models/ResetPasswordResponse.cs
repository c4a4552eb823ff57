/*
 * Reads a password reset outcome. Succeeded is nullable, so a missing succeeded value stays null
 * instead of reading as false, and Errors holds the error strings.
 */
using Newtonsoft.Json;

namespace CustomerApp.Common.Models
{
    public class ResetPasswordResponse
    {
        [JsonProperty("succeeded")]
        public bool? Succeeded { get; set; }

        [JsonProperty("errors")]
        public string[] Errors { get; set; }
    }
}
