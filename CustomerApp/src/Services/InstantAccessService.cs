/*
 * Decides whether instant access is possible through separate checks: the user (feature flag,
 * sign-in, no mock location), the device (location available and a current position known),
 * distance to the property, verified identification, and a server availability check for a
 * disposition. The checks are independent and are combined by callers. The server check turns a
 * missing id, a non-success code or an unparsable reply into UnknownError instead of throwing.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Concrete.Mobile.Geolocation.Abstractions;
using CustomerApp.Common.Extensions;
using CustomerApp.Common.Helpers;
using CustomerApp.Common.Interfaces;
using CustomerApp.Common.Models;
using CustomerApp.Common.Models.Enums;
using CustomerApp.Common.Models.InstantAccess;
using CustomerApp.Helpers;
using Newtonsoft.Json;
using Xamarin.Forms.GoogleMaps;

namespace CustomerApp.Services
{
    public class InstantAccessService : BaseService, IInstantAccessService
    {
        private readonly IAuthenticationService _AuthenticationService;

        private readonly IGeolocationService _GeolocationService;

        private readonly ISettingsService _SettingsService;

        private readonly ICustomerApiService _customerApi;

        private readonly IPreferences _Preferences;

        public InstantAccessService(
            IAuthenticationService authenticationService,
            IGeolocationService geolocationService,
            ICustomerApiService customerApi,
            ISettingsService settingsService,
            IPreferences preferences)
        {
            _AuthenticationService = authenticationService ?? throw new ArgumentNullException(nameof(authenticationService));
            _GeolocationService = geolocationService ?? throw new ArgumentNullException(nameof(geolocationService));
            _SettingsService = settingsService ?? throw new ArgumentNullException(nameof(settingsService));
            _customerApi = customerApi ?? throw new ArgumentNullException(nameof(customerApi));
            _Preferences = preferences ?? throw new ArgumentNullException(nameof(preferences));
        }

        /// <summary>
        /// All three conditions must hold: the feature is enabled, the user is authenticated and
        /// the location is not flagged as mocked.
        /// </summary>
        public bool UserCanInstantAccess()
        {
            bool isMock = _SettingsService.IsMockLocation;

            if (!_SettingsService.InstantAccessEnabled
                || !_AuthenticationService.IsAuthenticated
                || isMock)
            {
                return false;
            }

            return true;            
        }
        /// <summary>
        /// Requires both location availability and a known current position; IsInCodeDistance
        /// depends on the latter.
        /// </summary>
        public bool SystemCanInstantAccess()
        {
            if (!_GeolocationService.IsLocationAvailable())
            {
                return false;
            }

            //Get Location
            if (_GeolocationService.CurrentPosition is null)
            {
               return false;
            }

            return true;
        }

        /// <summary>
        /// Expects a current position, so it belongs after SystemCanInstantAccess returns true. The
        /// radius is 400 m in production and 12000 m otherwise, divided by 1000 so DistanceTo is
        /// compared in kilometres. In production, a property 0.3 km away passes and one 0.5 km away
        /// does not.
        /// </summary>
        public bool IsInCodeDistance(Position property)
        {
            double inMeters = 12000;

            if (ApiHelper.IsProduction)
            {
                inMeters = 400;
            }
            
            return _GeolocationService.CurrentPosition.ToGoogleMapsPosition().DistanceTo(property) < inMeters / 1000;
        }

        public bool HasVerifiedIdentification()
        {
            // Without user info, identification counts as unverified.
            if (_Preferences.UserInfo != null)
            {
                return _Preferences.UserInfo.HasVerifiedIdentification;
            }

            return false;
        }

        /// <summary>
        /// Получение статуса возможности мгновенного доступа
        /// </summary>
        /// <param name="dispositionId">Id дипозишена</param>
        /// <param name="cancellationToken">Сигнал отменя операции</param>
        public async Task<InstantAccessAvailability> CheckInstantAvailabilityAsync(
            DispositionId dispositionId,
            CancellationToken cancellationToken = default)
        {
            // An empty id returns UnknownError without calling the API.
            if (string.IsNullOrEmpty(dispositionId.Id))
            {
                return InstantAccessAvailability.UnknownError;
            }

            var req = new InstantAccessRequest()
            {
                DispositionId = dispositionId.Id
            };

            var (responseCode, response) = 
                await _customerApi.CheckInstantAccessAvailabilityAsync(req, cancellationToken);

            // Any non-success code is reported as UnknownError without inspecting the body.
            if (responseCode != ResponseCode.Success)
            {
                return InstantAccessAvailability.UnknownError;
            }

            try
            {
                // A body of "null" deserializes to null. Reading res.Available then throws and
                // lands in the catch, so the result is UnknownError.
                var res = JsonConvert.DeserializeObject<InstantAccessAvailableResponse>(response);

                if (res.Available)
                {
                    return InstantAccessAvailability.OK;
                }

                // Unavailability is logged with the raw response before a reason is chosen.
                _Logger.Log("InstantAccess_Error_CheckAvailability",
                                 new System.Collections.Generic.Dictionary<string, string>()
                                 {
                                     {"dispositionId", dispositionId.Id},
                                     {"error", response},
                                 });

                // Only the first reason is returned; with none, FirstOrDefault yields the enum's
                // default value.
                return res.Reasons.EnsureNotNull().FirstOrDefault();
            }
            catch (Exception)
            {
                // Parse failures are logged with the raw response and fall through to
                // UnknownError.
                _Logger.Log("Error parsing InstantAccessAvailableResponse",
                                 new System.Collections.Generic.Dictionary<string, string>()
                                 {
                                     {"response", response},
                                 });
            }

            return InstantAccessAvailability.UnknownError;
        }
    }
}
