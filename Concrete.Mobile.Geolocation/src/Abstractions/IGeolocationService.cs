using System;
using System.Threading.Tasks;
using Plugin.Geolocator.Abstractions;

namespace Concrete.Mobile.Geolocation.Abstractions
{
    /// <summary>
    /// The user's position, kept up to date while listening.
    /// </summary>
    public interface IGeolocationService
    {
        /// <summary>
        /// Null until a position is known.
        /// </summary>
        Position CurrentPosition { get; }

        event EventHandler<PositionEventArgs> CurrentPositionChanged;

        /// <summary>
        /// Reads the position at once, then follows it until StopListening.
        /// </summary>
        Task StartListening();

        Task StopListening();

        bool IsLocationAvailable();

        /// <summary>
        /// Great-circle distance in kilometres from CurrentPosition; double.MaxValue while the
        /// position is unknown, so unknown distances sort last.
        /// </summary>
        double DistanceFromUser(Position position);
    }
}
