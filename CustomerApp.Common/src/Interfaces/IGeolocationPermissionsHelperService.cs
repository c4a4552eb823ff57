/*
 * Queries and requests location permission and can trigger a position lookup. Enabled, disabled
 * and denied are exposed as separate checks rather than one status.
 */
using System.Threading.Tasks;
using Plugin.Permissions.Abstractions;

namespace CustomerApp.Common.Interfaces
{
    public interface IGeolocationPermissionsHelperService
    {
        Task<PermissionStatus> GetGeolocationPermissionStatusAsync();

        Task<bool> IsGeolocationEnabledAsync();

        Task<bool> IsGeolocationDisabledAsync();

        Task<bool> IsGeolocationDeniedAsync();

        Task<bool> RequestGeolocationPermissionSuccessfulAsync(string callerViewModelName);

        Task RequestGeolocationPositionAsync();
    }
}
