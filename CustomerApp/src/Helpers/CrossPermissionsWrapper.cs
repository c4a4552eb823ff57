/*
 * Answers and requests location, camera and storage permissions through the permissions plugin.
 * Every public method goes through RequestPermissionAsync or CheckPermissionStatusAsync, which log
 * any exception and return PermissionStatus.Denied instead, so callers never see a plugin failure.
 * The Has methods and RequestStoragePermissionAsync reduce the status to a bool that is true only
 * for Granted. Location on iOS 14 and later takes a separate request path that polls the status.
 */
using System;
using System.Threading.Tasks;
using Concrete.Mobile.Logging.Abstractions;
using CustomerApp.Common.Interfaces;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;

namespace CustomerApp.Helpers
{
    public class CrossPermissionsWrapper : ICrossPermissions
    {
        private readonly IPermissions _permissions;
        private readonly IDeviceInfoWrapper _deviceInfo;
        private readonly ILogger _logger;

        public CrossPermissionsWrapper(IPermissions permissions, IDeviceInfoWrapper deviceInfo, ILogger logger)
        {
            _permissions = permissions ?? throw new ArgumentNullException(nameof(permissions));
            _deviceInfo = deviceInfo ?? throw new ArgumentNullException(nameof(deviceInfo));
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }

        public async Task<bool> HasGeolocationPermissionAsync()
        {
            // Any status but Granted, including Restricted or Unknown, gives false.
            return (await CheckPermissionStatusAsync<LocationPermission>()) == PermissionStatus.Granted;
        }

        public async Task<bool> HasCameraPermissionAsync()
        {
            return (await CheckPermissionStatusAsync<CameraPermission>()) == PermissionStatus.Granted;
        }

        public async Task<bool> HasFilePermissionAsync()
        {
            return (await CheckPermissionStatusAsync<StoragePermission>()) == PermissionStatus.Granted;
        }

        public async Task<PermissionStatus> GetGelocationPermissionStatusAsync()
        {
            return await CheckPermissionStatusAsync<LocationPermission>();
        }

        public async Task<PermissionStatus> GetCameraPermissionStatusAsync()
        {
            return await CheckPermissionStatusAsync<CameraPermission>();
        }

        public async Task<PermissionStatus> RequestGeolocationPermissionAsync()
        {
            // The version comes from IDeviceInfoWrapper, so on iOS 14.0 and later Major is 14 or
            // more and the polling path runs; every other platform or version awaits the request
            // directly.
            if (_deviceInfo.GetPlatform() == Xamarin.Essentials.DevicePlatform.iOS && _deviceInfo.GetVersion().Major >= 14)
            {
                //Postpone the execution : request & check will then be executed in a synchronized way ! (Except if the permission was already granted ...)
                _ = RequestPermissionAsync<LocationPermission>();
                //Wait while the permission is still "Unknown" (Rarely occur : there are some issues with the plugin when requesting permission several times in a few seconds interval)
                while (await CheckPermissionStatusAsync<LocationPermission>() == PermissionStatus.Unknown)
                {
                    // Each pass waits 50 ms, and the loop ends only when the check returns
                    // something other than Unknown, including the Denied given back after a failed
                    // check. For example, two Unknown results followed by Granted mean about 100
                    // ms of waiting before the final read.
                    await Task.Delay(50);
                }
                //Finally get the permission status (Permission status request can throw an exception ...)
                return await GetGelocationPermissionStatusAsync();
            }
            else
            {
                // Returns the request's own result, or Denied if the request threw.
                return await RequestPermissionAsync<LocationPermission>();
            }
        }

        public async Task<PermissionStatus> RequestCameraPermissionAsync()
        {
            return await RequestPermissionAsync<CameraPermission>();
        }

        public async Task<bool> RequestStoragePermissionAsync()
        {
            return (await RequestPermissionAsync<StoragePermission>()) == PermissionStatus.Granted;
        }

        private async Task<PermissionStatus> RequestPermissionAsync<T>()
            where T : BasePermission, new()
        {
            try
            {
                return await _permissions.RequestPermissionAsync<T>();
            }
            catch (System.Exception exc)
            {
                _logger.Error($"Failed to request permission for {typeof(T).Name}", exc);
                // Denied stands for any failure, so a caller cannot tell a refusal from an error.
                return PermissionStatus.Denied;
            }
        }

        private async Task<PermissionStatus> CheckPermissionStatusAsync<T>()
            where T : BasePermission, new()
        {
            try
            {
                return await _permissions.CheckPermissionStatusAsync<T>();
            }
            catch (Exception exc)
            {
                _logger.Error($"Failed to check permission status for {typeof(T).Name}", exc);
                return PermissionStatus.Denied;
            }
        }
    }
}
