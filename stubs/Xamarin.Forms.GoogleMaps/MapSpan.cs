// Stand-in for the maps control package's map span: a centre plus the latitude and longitude
// extents in degrees.
using System;

namespace Xamarin.Forms.GoogleMaps
{
    /// <summary>
    /// The part of the earth a map shows: a centre and its extents in degrees. Spans are compared
    /// by value.
    /// </summary>
    public sealed class MapSpan : IEquatable<MapSpan>
    {
        /// <summary>Mean earth radius in metres.</summary>
        private const double EarthRadiusMeters = 6371008.8;

        private const double MinimumDegrees = 1e-8;

        public MapSpan(Position center, double latitudeDegrees, double longitudeDegrees)
        {
            Center = center;
            LatitudeDegrees = Math.Min(Math.Max(latitudeDegrees, MinimumDegrees), 180.0);
            LongitudeDegrees = Math.Min(Math.Max(longitudeDegrees, MinimumDegrees), 360.0);
        }

        public Position Center { get; }

        public double LatitudeDegrees { get; }

        public double LongitudeDegrees { get; }

        private static double MetersPerDegreeOfLatitude => 2.0 * Math.PI * EarthRadiusMeters / 360.0;

        /// <summary>
        /// The span reaching <paramref name="radius"/> from <paramref name="center"/> in each direction:
        /// the latitude extent is the radius over the length of a degree of latitude, the longitude
        /// extent grows with 1 / cos(latitude).
        /// </summary>
        public static MapSpan FromCenterAndRadius(Position center, Distance radius)
        {
            var latitudeDegrees = 2.0 * radius.Meters / MetersPerDegreeOfLatitude;
            var cosLatitude = Math.Cos(ToRadians(center.Latitude));
            var longitudeDegrees = cosLatitude < 1e-9 ? 360.0 : latitudeDegrees / cosLatitude;
            return new MapSpan(center, latitudeDegrees, longitudeDegrees);
        }

        /// <summary>
        /// The span covering <paramref name="bounds"/> exactly.
        /// </summary>
        public static MapSpan FromBounds(Bounds bounds)
        {
            if (bounds == null)
            {
                throw new ArgumentNullException(nameof(bounds));
            }
            return new MapSpan(bounds.Center, bounds.LatitudeDegrees, bounds.LongitudeDegrees);
        }

        /// <summary>
        /// The south-west and north-east corners of this span.
        /// </summary>
        internal Bounds ToBounds()
        {
            var halfLatitude = LatitudeDegrees / 2.0;
            var halfLongitude = LongitudeDegrees / 2.0;
            return new Bounds(
                new Position(Center.Latitude - halfLatitude, Center.Longitude - halfLongitude),
                new Position(Center.Latitude + halfLatitude, Center.Longitude + halfLongitude));
        }

        private static double ToRadians(double degrees)
        {
            return degrees * Math.PI / 180.0;
        }

        public bool Equals(MapSpan other)
        {
            return !(other is null)
                && Center == other.Center
                && LatitudeDegrees.Equals(other.LatitudeDegrees)
                && LongitudeDegrees.Equals(other.LongitudeDegrees);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as MapSpan);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(Center, LatitudeDegrees, LongitudeDegrees);
        }

        public static bool operator ==(MapSpan left, MapSpan right)
        {
            return left is null ? right is null : left.Equals(right);
        }

        public static bool operator !=(MapSpan left, MapSpan right)
        {
            return !(left == right);
        }
    }
}
