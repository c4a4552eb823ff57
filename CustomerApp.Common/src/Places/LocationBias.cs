using System.Globalization;

namespace CustomerApp.Common.Places
{
    /// <summary>
    /// Prefers autocomplete results within a radius, in metres, of a point. ToString gives the
    /// query part with its leading "&amp;".
    /// </summary>
    public class LocationBias
    {
        public LocationBias(double latitude, double longitude, int radius)
        {
            Latitude = latitude;
            Longitude = longitude;
            Radius = radius;
        }

        public double Latitude { get; }

        public double Longitude { get; }

        public int Radius { get; }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "&location={0},{1}&radius={2}", Latitude, Longitude, Radius);
        }
    }
}
