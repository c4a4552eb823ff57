/*
 * Opens URLs, email, the phone dialer and maps from shared code. Most methods report success as a
 * bool.
 */
using System.Threading.Tasks;

namespace CustomerApp.Common.Interfaces
{
    public interface IPlatformHelpers
    {
        Task OpenInBrowserAsync(string url);

        Task OpenInExternalBrowserAsync(string url);

        Task<bool> OpenInEmail(string url, string subject = null, string body = null);

        Task<bool> OpenInPhone(string phoneNumber);

        Task<bool> OpenInMaps(string encodedAddress);
    }
}
