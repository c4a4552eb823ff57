// Stand-in for the maps control package's geographic position (latitude/longitude in degrees).
using System;

namespace Xamarin.Forms.GoogleMaps
{
    /// <summary>
    /// A point on the earth in degrees; latitude is clamped to [-90, 90], longitude wrapped to [-180, 180].
    /// </summary>
    public struct Position : IEquatable<Position>
    {
        public Position(double latitude, double longitude)
        {
            Latitude = Math.Min(Math.Max(latitude, -90.0), 90.0);
            Longitude = NormalizeLongitude(longitude);
        }

        public double Latitude { get; }

        public double Longitude { get; }

        internal static double NormalizeLongitude(double longitude)
        {
            if (double.IsNaN(longitude) || double.IsInfinity(longitude))
            {
                return longitude;
            }
            if (longitude >= -180.0 && longitude <= 180.0)
            {
                return longitude;
            }
            var wrapped = ((longitude + 180.0) % 360.0 + 360.0) % 360.0 - 180.0;
            return wrapped;
        }

        public bool Equals(Position other)
        {
            return Latitude.Equals(other.Latitude) && Longitude.Equals(other.Longitude);
        }

        public override bool Equals(object obj)
        {
            return obj is Position other && Equals(other);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(Latitude, Longitude);
        }

        public static bool operator ==(Position left, Position right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(Position left, Position right)
        {
            return !left.Equals(right);
        }

        public override string ToString()
        {
            return FormattableString.Invariant($"{Latitude}, {Longitude}");
        }
    }
}
