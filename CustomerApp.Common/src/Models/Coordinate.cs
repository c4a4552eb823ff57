using Xamarin.Forms.GoogleMaps;

namespace CustomerApp.Common.Models
{
    /// <summary>
    /// A point in degrees, as the listing and search services send it:
    /// {"latitude": 33.45, "longitude": -112.07}.
    /// </summary>
    public class Coordinate
    {
        public Coordinate(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; set; }

        public double Longitude { get; set; }

        public Position ToMapPosition()
        {
            return new Position(Latitude, Longitude);
        }
    }
}
