// Stand-in for the maps control package's visible region: the four corners the camera sees.
using System;

namespace Xamarin.Forms.GoogleMaps
{
    /// <summary>
    /// The visible area as four corners. With the camera facing north, near-left is the
    /// south-west corner and far-right the north-east one.
    /// </summary>
    public sealed class MapRegion : IEquatable<MapRegion>
    {
        public MapRegion(Position nearLeft, Position nearRight, Position farLeft, Position farRight)
        {
            NearLeft = nearLeft;
            NearRight = nearRight;
            FarLeft = farLeft;
            FarRight = farRight;
        }

        public Position NearLeft { get; }

        public Position NearRight { get; }

        public Position FarLeft { get; }

        public Position FarRight { get; }

        internal static MapRegion FromSpan(MapSpan span)
        {
            var bounds = span.ToBounds();
            var southWest = bounds.SouthWest;
            var northEast = bounds.NorthEast;
            return new MapRegion(
                southWest,
                new Position(southWest.Latitude, northEast.Longitude),
                new Position(northEast.Latitude, southWest.Longitude),
                northEast);
        }

        public bool Equals(MapRegion other)
        {
            return !(other is null)
                && NearLeft == other.NearLeft
                && NearRight == other.NearRight
                && FarLeft == other.FarLeft
                && FarRight == other.FarRight;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as MapRegion);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(NearLeft, NearRight, FarLeft, FarRight);
        }
    }
}
