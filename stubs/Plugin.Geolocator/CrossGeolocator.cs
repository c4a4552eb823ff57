// Stand-in for the geolocator plugin: CrossGeolocator.Current. The phone's location is read from
// its settings (CONSOLEDEVICE_LATITUDE / CONSOLEDEVICE_LONGITUDE); while listening, a changed
// setting is reported through PositionChanged, checked at the asked interval. Each app the phone
// loads gets its own geolocator, as in its own process.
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
        static readonly object Gate = new object();
        static SettingsGeolocator _implementation;
        static int _appRun;

        /// <summary>
        /// The geolocator of the app the phone runs. An app loaded later gets a fresh one; the
        /// earlier app's stops listening and drops its handlers.
        /// </summary>
        public static IGeolocator Current
        {
            get
            {
                lock (Gate)
                {
                    if (_implementation == null || _appRun != PhoneSettings.AppRun)
                    {
                        _implementation?.Close();
                        _implementation = new SettingsGeolocator();
                        _appRun = PhoneSettings.AppRun;
                    }

                    return _implementation;
                }
            }
        }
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

        /// <summary>Stops listening and drops every PositionChanged handler.</summary>
        public void Close()
        {
            StopListeningAsync();
            PositionChanged = null;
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
