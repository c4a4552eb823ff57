/*
 * Gets OAuth tokens from the customer auth endpoint by password or by refresh token over one
 * HttpClient. Both requests map IdentityModel's response into the app's own TokenResponse. Errors
 * reported by the endpoint come back through IsError and Error.
 */
using CustomerApp.Common.Api;
using CustomerApp.Common.Interfaces;
using CustomerApp.Common.Models.Enums;
using CustomerApp.Common.Models;
using CustomerApp.Helpers;
using Concrete.Mobile.Logging.Abstractions;
using System;
using System.Net.Http;
using System.Threading.Tasks;
using IdentityModel.Client;
using TokenResponse = CustomerApp.Common.Models.TokenResponse;

namespace CustomerApp.Services
{
    public class TokenService : BaseService, ITokenService
    {
        private readonly HttpClient _tokenClient;
        private readonly ILogger _logger;

        public TokenService(ILogger logger)
        {
            // One client is created per service instance and reused by both request methods.
            _tokenClient = new HttpClient();
            _logger = logger;
        }

        public async Task<TokenResponse> RequestPasswordTokenAsync(string username, string password)
        {
            var emptyTokenResponse = new TokenResponse();
            try
            {
                var tokenResponse = await _tokenClient.RequestPasswordTokenAsync(
                    new PasswordTokenRequest
                    {
                        Address = ApiHelper.CustomerAuthEndpoint + "/token",
                        ClientId = "YOUR_CLIENT_ID",
                        UserName = username,
                        Password = password,
                    }).ConfigureAwait(false);

                return MapIdentityTokenResponseToTokenResponse(tokenResponse);
            }
            catch (Exception e)
            {
                // The method name goes in as the message, and the caller-member parameter records
                // the same name.
                _logger.Error(nameof(RequestPasswordTokenAsync), e);
            }

            // Reached only after an exception, so callers get a TokenResponse with default fields
            // instead of a throw.
            return emptyTokenResponse;
        }

        public async Task<TokenResponse> RequestRefreshTokenAsync(string refreshToken)
        {
            // Unlike the password request, this has no try/catch, so any exception here reaches
            // the caller.
            var tokenResponse = await _tokenClient.RequestRefreshTokenAsync(
                    new RefreshTokenRequest
                    {
                        Address = ApiHelper.CustomerAuthEndpoint + "/token",
                        ClientId = "YOUR_CLIENT_ID",
                        RefreshToken = refreshToken,
                    }).ConfigureAwait(false);

            return MapIdentityTokenResponseToTokenResponse(tokenResponse);
        }

        /// <summary>
        /// Copies the fields one for one, with no checks, so an error response comes back with
        /// IsError set and empty tokens.
        /// </summary>
        static TokenResponse MapIdentityTokenResponseToTokenResponse(IdentityModel.Client.TokenResponse tokenResponse) =>
            new TokenResponse
            {
                AccessToken = tokenResponse.AccessToken,
                ExpiresIn = tokenResponse.ExpiresIn,
                RefreshToken = tokenResponse.RefreshToken,
                TokenType = tokenResponse.TokenType,
                IsError = tokenResponse.IsError,
                Error = tokenResponse.Error,
                HttpStatusCode = tokenResponse.HttpStatusCode
            };
    }
}
