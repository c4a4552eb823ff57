/*
 * Keeps one position in CurrentPosition, written only by OnPositionChanged, which serves both the
 * first one-off read and the geolocator's PositionChanged event, so callers see a single event for
 * both. The _isListening flag pairs the subscription made in StartListening with the one removed
 * in StopListening. DistanceFromUser reads CurrentPosition and never calls the geolocator.
 */
using System;
using System.Threading.Tasks;
using Concrete.Mobile.Geolocation.Abstractions;
using Concrete.Mobile.Logging.Abstractions;
using Plugin.Geolocator.Abstractions;

namespace Concrete.Mobile.Geolocation
{
    /// <summary>
    /// Follows the phone's geolocator: StartListening reads the position at once and then takes
    /// every change the geolocator reports, each raised again as CurrentPositionChanged.
    /// </summary>
    public class GeolocationService : IGeolocationService
    {
        /// <summary>
        /// Mean earth radius; multiplying the haversine angle in radians by it gives kilometres.
        /// </summary>
        private const double EarthRadiusKm = 6371.0;

        // A new position is asked for at most every 5 seconds and after 10 metres of movement.
        private static readonly TimeSpan ListenInterval = TimeSpan.FromSeconds(5);
        private const double ListenDistanceMeters = 10;

        private readonly IGeolocator _geolocator;
        private readonly ILogger _logger;
        /// <summary>
        /// Set only after the first read succeeds; it keeps a repeat StartListening from attaching
        /// OnPositionChanged twice and lets StopListening return early when nothing was attached.
        /// </summary>
        private bool _isListening;

        public GeolocationService(IGeolocator geolocator, ILogger logger)
        {
            _geolocator = geolocator ?? throw new ArgumentNullException(nameof(geolocator));
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }

        public Position CurrentPosition { get; private set; }

        public event EventHandler<PositionEventArgs> CurrentPositionChanged;

        public bool IsLocationAvailable()
        {
            return _geolocator.IsGeolocationAvailable && _geolocator.IsGeolocationEnabled;
        }

        /// <summary>
        /// Does nothing when location is unavailable. A failure is logged and leaves the last
        /// known position in place.
        /// </summary>
        public async Task StartListening()
        {
            if (!IsLocationAvailable())
            {
                return;
            }

            try
            {
                // Here ListenInterval serves as the timeout of this one read; a null result raises
                // no event and keeps the previous position.
                var position = await _geolocator.GetPositionAsync(ListenInterval).ConfigureAwait(false);
                if (position != null)
                {
                    OnPositionChanged(this, new PositionEventArgs(position));
                }

                // On a repeat call only the position is refreshed; the handler stays attached
                // once.
                if (!_isListening)
                {
                    _isListening = true;
                    _geolocator.PositionChanged += OnPositionChanged;
                    // A geolocator that is already listening is not started again, but the handler
                    // still receives its changes.
                    if (!_geolocator.IsListening)
                    {
                        await _geolocator.StartListeningAsync(ListenInterval, ListenDistanceMeters).ConfigureAwait(false);
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.Error("Unable to start listening for the position", ex);
            }
        }

        public async Task StopListening()
        {
            if (!_isListening)
            {
                return;
            }

            _isListening = false;
            // Detached before the stop call, so no event reaches this service after the flag is
            // cleared, even when stopping throws.
            _geolocator.PositionChanged -= OnPositionChanged;

            try
            {
                await _geolocator.StopListeningAsync().ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                _logger.Error("Unable to stop listening for the position", ex);
            }
        }

        /// <summary>
        /// The haversine formula on a sphere of the earth's mean radius.
        /// </summary>
        public double DistanceFromUser(Position position)
        {
            // Read once so the null check and the maths use the same position even if an event
            // replaces it meanwhile.
            var user = CurrentPosition;
            if (user == null || position == null)
            {
                return double.MaxValue;
            }

            var dLat = ToRadians(position.Latitude - user.Latitude);
            var dLon = ToRadians(position.Longitude - user.Longitude);
            var a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) +
                    Math.Cos(ToRadians(user.Latitude)) * Math.Cos(ToRadians(position.Latitude)) *
                    Math.Sin(dLon / 2) * Math.Sin(dLon / 2);

            // Math.Min keeps rounding from pushing sqrt(a) above 1, where Asin would give NaN.
            // Example: two points one degree of latitude apart on one meridian give a =
            // sin²(0.5°), angle 2·asin(sin 0.5°) = 0.017453 rad, times 6371 ≈ 111.2 km.
            return 2 * EarthRadiusKm * Math.Asin(Math.Min(1, Math.Sqrt(a)));
        }

        private void OnPositionChanged(object sender, PositionEventArgs e)
        {
            CurrentPosition = e.Position;
            // Raised with this service as sender, not the geolocator, for the first read and for
            // later changes alike.
            CurrentPositionChanged?.Invoke(this, e);
        }

        private static double ToRadians(double degrees)
        {
            return degrees * Math.PI / 180;
        }
    }
}
