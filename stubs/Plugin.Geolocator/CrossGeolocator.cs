// Stand-in for the geolocator plugin: CrossGeolocator.Current. The phone's location is read from
// its settings (CONSOLEDEVICE_LATITUDE / CONSOLEDEVICE_LONGITUDE); while listening, a changed
// setting is reported through PositionChanged, checked at the asked interval.
using System;
using System.Threading;
using System.Threading.Tasks;
using ConsoleDevice;
using Plugin.Geolocator.Abstractions;

namespace Plugin.Geolocator
{
    /// <summary>
    /// The phone's location service.
    /// </summary>
    public static class CrossGeolocator
    {
        static readonly Lazy<IGeolocator> Implementation = new Lazy<IGeolocator>(() => new SettingsGeolocator());

        public static IGeolocator Current => Implementation.Value;
    }

    /// <summary>
    /// Reports the location set in the phone's settings.
    /// </summary>
    class SettingsGeolocator : IGeolocator
    {
        readonly object _gate = new object();
        Timer _timer;
        Position _lastReported;

        public bool IsGeolocationAvailable => true;

        public bool IsGeolocationEnabled => true;

        public bool IsListening
        {
            get
            {
                lock (_gate)
                {
                    return _timer != null;
                }
            }
        }

        public event EventHandler<PositionEventArgs> PositionChanged;

        public Task<Position> GetPositionAsync(TimeSpan? timeout = null, CancellationToken? token = null, bool includeHeading = false)
        {
            token?.ThrowIfCancellationRequested();
            return Task.FromResult(Read());
        }

        /// <summary>
        /// Starts (or, if already listening, restarts) listening: the current position is
        /// reported at once, then again whenever the setting changes.
        /// </summary>
        public Task<bool> StartListeningAsync(TimeSpan minimumTime, double minimumDistance, bool includeHeading = false)
        {
            lock (_gate)
            {
                _timer?.Dispose();
                _lastReported = null;
                var period = minimumTime > TimeSpan.FromMilliseconds(100) ? minimumTime : TimeSpan.FromSeconds(1);
                _timer = new Timer(_ => ReportIfMoved(), null, TimeSpan.Zero, period);
            }

            return Task.FromResult(true);
        }

        public Task<bool> StopListeningAsync()
        {
            lock (_gate)
            {
                if (_timer == null)
                {
                    return Task.FromResult(false);
                }

                _timer.Dispose();
                _timer = null;
            }

            return Task.FromResult(true);
        }

        void ReportIfMoved()
        {
            var position = Read();
            lock (_gate)
            {
                if (_timer == null || (_lastReported != null && _lastReported.Latitude == position.Latitude && _lastReported.Longitude == position.Longitude))
                {
                    return;
                }

                _lastReported = position;
            }

            PositionChanged?.Invoke(this, new PositionEventArgs(position));
        }

        static Position Read()
        {
            return new Position(PhoneSettings.Latitude, PhoneSettings.Longitude);
        }
    }
}
