// Stand-in for the maps control package's rectangular bounds (south-west and north-east corners).
using System;

namespace Xamarin.Forms.GoogleMaps
{
    /// <summary>
    /// A latitude/longitude rectangle given by its south-west and north-east corners. When the
    /// north-east longitude is west of the south-west one, the rectangle crosses the 180th meridian.
    /// </summary>
    public sealed class Bounds : IEquatable<Bounds>
    {
        public Bounds(Position southWest, Position northEast)
        {
            SouthWest = southWest;
            NorthEast = northEast;
        }

        public Position SouthWest { get; }

        public Position NorthEast { get; }

        internal double LatitudeDegrees => NorthEast.Latitude - SouthWest.Latitude;

        internal double LongitudeDegrees
        {
            get
            {
                var width = NorthEast.Longitude - SouthWest.Longitude;
                return width < 0 ? width + 360.0 : width;
            }
        }

        internal Position Center => new Position(
            (SouthWest.Latitude + NorthEast.Latitude) / 2.0,
            SouthWest.Longitude + LongitudeDegrees / 2.0);

        public bool Equals(Bounds other)
        {
            return !(other is null) && SouthWest == other.SouthWest && NorthEast == other.NorthEast;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as Bounds);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(SouthWest, NorthEast);
        }
    }
}
