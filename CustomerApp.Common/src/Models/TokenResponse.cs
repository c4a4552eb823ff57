/*
 * Holds the outcome of a token call: access and refresh tokens, token type and ExpiresIn. It also
 * has an IsError flag with an error code and description, and the HTTP status of the reply.
 */
using System.Net;

namespace CustomerApp.Common.Models
{
    public class TokenResponse
    {
        public string AccessToken { get; set; }

        public string TokenType { get; set; }

        public string RefreshToken { get; set; }

        public long ExpiresIn { get; set; }

        public bool IsError { get; set; }

        public string Error { get; set; }

        public string ErrorDescription { get; set; }

        public HttpStatusCode HttpStatusCode { get; set; }
    }
}
