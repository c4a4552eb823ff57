// Stand-in for the geolocator plugin's abstractions: the position type, its event arguments and
// the geolocator interface.
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Plugin.Geolocator.Abstractions
{
    /// <summary>
    /// A place on the earth, in degrees.
    /// </summary>
    public class Position
    {
        /// <summary>For serializers (the app keeps the last position in its preferences as JSON).</summary>
        public Position()
        {
        }

        public Position(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public Position(Position position)
        {
            if (position == null)
            {
                throw new ArgumentNullException(nameof(position));
            }

            Latitude = position.Latitude;
            Longitude = position.Longitude;
        }

        public double Latitude { get; set; }

        public double Longitude { get; set; }
    }

    public class PositionEventArgs : EventArgs
    {
        public PositionEventArgs(Position position)
        {
            Position = position ?? throw new ArgumentNullException(nameof(position));
        }

        public Position Position { get; }
    }

    /// <summary>
    /// The phone's location service.
    /// </summary>
    public interface IGeolocator
    {
        bool IsGeolocationAvailable { get; }

        bool IsGeolocationEnabled { get; }

        bool IsListening { get; }

        /// <summary>Raised with each new position while listening.</summary>
        event EventHandler<PositionEventArgs> PositionChanged;

        Task<Position> GetPositionAsync(TimeSpan? timeout = null, CancellationToken? token = null, bool includeHeading = false);

        /// <summary>Starts listening for position changes; true once listening.</summary>
        Task<bool> StartListeningAsync(TimeSpan minimumTime, double minimumDistance, bool includeHeading = false);

        /// <summary>Stops listening; false if not listening.</summary>
        Task<bool> StopListeningAsync();
    }
}
