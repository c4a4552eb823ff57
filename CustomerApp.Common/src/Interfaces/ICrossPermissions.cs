/*
 * Wraps the device permission checks for location, camera and storage. Get and Request methods
 * return a PermissionStatus for location and camera, while the Has methods reduce the state to a
 * bool. The storage request returns only a bool.
 */
using System.Threading.Tasks;
using Plugin.Permissions.Abstractions;

namespace CustomerApp.Common.Interfaces
{
    public interface ICrossPermissions
    {
        Task<PermissionStatus> GetGelocationPermissionStatusAsync();

        Task<PermissionStatus> GetCameraPermissionStatusAsync();

        Task<bool> HasGeolocationPermissionAsync();

        Task<bool> HasCameraPermissionAsync();

        Task<bool> HasFilePermissionAsync();

        Task<PermissionStatus> RequestGeolocationPermissionAsync();

        Task<PermissionStatus> RequestCameraPermissionAsync();

        Task<bool> RequestStoragePermissionAsync();
    }
}
