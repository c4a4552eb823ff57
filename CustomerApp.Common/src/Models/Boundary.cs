using Xamarin.Forms.GoogleMaps;

namespace CustomerApp.Common.Models
{
    /// <summary>
    /// The box a listing search covers, given by its north-east and south-west corners.
    /// </summary>
    public class Boundary
    {
        public Coordinate NorthEast { get; set; }

        public Coordinate SouthWest { get; set; }

        public static Boundary FromBounds(Bounds bounds)
        {
            return new Boundary
            {
                NorthEast = new Coordinate(bounds.NorthEast.Latitude, bounds.NorthEast.Longitude),
                SouthWest = new Coordinate(bounds.SouthWest.Latitude, bounds.SouthWest.Longitude)
            };
        }

        public Bounds ToBounds()
        {
            return new Bounds(SouthWest.ToMapPosition(), NorthEast.ToMapPosition());
        }
    }
}
