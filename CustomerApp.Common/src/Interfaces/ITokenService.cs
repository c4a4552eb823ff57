/*
 * Gets a TokenResponse asynchronously, either from a username and password or from a refresh
 * token.
 */
using CustomerApp.Common.Models;
using System.Threading.Tasks;

namespace CustomerApp.Common.Interfaces
{
    public interface ITokenService
    {
        Task<TokenResponse> RequestPasswordTokenAsync(string username, string password);
        Task<TokenResponse> RequestRefreshTokenAsync(string refreshToken);
    }
}
