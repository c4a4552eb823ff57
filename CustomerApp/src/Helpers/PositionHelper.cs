using CustomerApp.Common.Models;
using Xamarin.Essentials;
using Xamarin.Forms.GoogleMaps;
using GeolocatorPosition = Plugin.Geolocator.Abstractions.Position;

namespace CustomerApp.Helpers
{
    /// <summary>
    /// Conversions between the geolocator's and the map's positions, and the corners of a map
    /// region.
    /// </summary>
    public static class PositionHelper
    {
        public static Position ToGoogleMapsPosition(this GeolocatorPosition position)
        {
            return new Position(position.Latitude, position.Longitude);
        }

        public static GeolocatorPosition ToGeolocatorPosition(this Position position)
        {
            return new GeolocatorPosition(position.Latitude, position.Longitude);
        }

        /// <summary>
        /// Great-circle distance in kilometres, or in miles when asked.
        /// </summary>
        public static double DistanceTo(this Position from, Position to, bool useMiles = false)
        {
            return Location.CalculateDistance(from.Latitude, from.Longitude, to.Latitude, to.Longitude, useMiles ? DistanceUnits.Miles : DistanceUnits.Kilometers);
        }

        /// <summary>
        /// The south-west and north-east corners of the region.
        /// </summary>
        public static Bounds ToCustomBounds(this MapSpan span)
        {
            var halfLatitude = span.LatitudeDegrees / 2;
            var halfLongitude = span.LongitudeDegrees / 2;
            return new Bounds(new Position(span.Center.Latitude - halfLatitude, span.Center.Longitude - halfLongitude),
                              new Position(span.Center.Latitude + halfLatitude, span.Center.Longitude + halfLongitude));
        }

        public static Boundary CalculateBoundingCoordinates(this MapSpan span)
        {
            return Boundary.FromBounds(span.ToCustomBounds());
        }
    }
}
