using System;
using Newtonsoft.Json;

namespace CustomerApp.Common.Models
{
    /// <summary>
    /// The signed-in user's tokens as kept in preferences. StayLoggedIn is the "remember me"
    /// choice.
    /// </summary>
    public class AuthenticationToken
    {
        public string AccessToken { get; set; }

        public string RefreshToken { get; set; }

        public DateTime ExpirationDateTime { get; set; }

        public bool StayLoggedIn { get; set; }

        /// <summary>
        /// True while an access token is held and has not expired.
        /// </summary>
        [JsonIgnore]
        public bool IsAuthenticated => AccessToken != null && ExpirationDateTime > DateTime.Now;
    }
}
