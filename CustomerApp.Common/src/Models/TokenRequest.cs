/*
 * Carries OAuth 2.0 token request fields under their standard snake_case names. grant_type decides
 * which other fields apply, such as refresh_token for a refresh or username and password for a
 * password grant.
 */
using Newtonsoft.Json;

namespace CustomerApp.Common.Models
{
    public class TokenRequest
    {
        [JsonProperty("client_id")]
        public string ClientId { get; set; }

        [JsonProperty("grant_type")]
        public string GrantType { get; set; }

        [JsonProperty("refresh_token")]
        public string RefreshToken { get; set; }

        [JsonProperty("scope")]
        public string Scope { get; set; }

        [JsonProperty("username")]
        public string UserName { get; set; }

        [JsonProperty("password")]
        public string Password { get; set; }
    }
}
