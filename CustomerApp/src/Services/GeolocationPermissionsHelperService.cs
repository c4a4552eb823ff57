/*
 * Wraps the permissions plugin and the geolocation service for location checks. Status checks read
 * the permission, while the enabled checks ask the service whether location is available. A
 * permission request is logged with its caller and result, then answered as granted or not.
 * Starting the service's listener is the step that fills in a position.
 */
using System;
using System.Threading.Tasks;
using Concrete.Mobile.Geolocation.Abstractions;
using Concrete.Mobile.Logging.Abstractions;
using CustomerApp.Common.Interfaces;
using Plugin.Permissions.Abstractions;

namespace CustomerApp.Services
{
    /// <summary>
    /// Location permission and the device's location service, for the screens that need a
    /// position before going on.
    /// </summary>
    public class GeolocationPermissionsHelperService : IGeolocationPermissionsHelperService
    {
        private readonly ICrossPermissions _permissions;
        private readonly IGeolocationService _geolocationService;
        private readonly ILogger _logger;

        public GeolocationPermissionsHelperService(ICrossPermissions permissions, IGeolocationService geolocationService, ILogger logger)
        {
            _permissions = permissions ?? throw new ArgumentNullException(nameof(permissions));
            _geolocationService = geolocationService ?? throw new ArgumentNullException(nameof(geolocationService));
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }

        public Task<PermissionStatus> GetGeolocationPermissionStatusAsync()
        {
            return _permissions.GetGelocationPermissionStatusAsync();
        }

        /// <summary>
        /// Whether the device's location service is on, whatever the permission.
        /// </summary>
        public Task<bool> IsGeolocationEnabledAsync()
        {
            // The service answers synchronously; its value is only wrapped in a finished task.
            return Task.FromResult(_geolocationService.IsLocationAvailable());
        }

        public async Task<bool> IsGeolocationDisabledAsync()
        {
            return !await IsGeolocationEnabledAsync();
        }

        public async Task<bool> IsGeolocationDeniedAsync()
        {
            // Only Denied counts here, so any other status, such as Unknown, returns false.
            return await GetGeolocationPermissionStatusAsync() == PermissionStatus.Denied;
        }

        public async Task<bool> RequestGeolocationPermissionSuccessfulAsync(string callerViewModelName)
        {
            // The log records the caller name passed in and the status as text.
            var status = await _permissions.RequestGeolocationPermissionAsync();
            _logger.Log("GeolocationPermissionRequested", new System.Collections.Generic.Dictionary<string, string>
            {
                { "caller", callerViewModelName },
                { "status", status.ToString() }
            });
            // Every status other than Granted, Restricted among them, reads as failure.
            return status == PermissionStatus.Granted;
        }

        /// <summary>
        /// Starts listening, so the service's current position is filled in.
        /// </summary>
        public Task RequestGeolocationPositionAsync()
        {
            return _geolocationService.StartListening();
        }
    }
}
