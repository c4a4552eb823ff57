using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xamarin.Forms.GoogleMaps;

namespace CustomerApp.Common.Places
{
    /// <summary>
    /// A place from the place details service, read from its whole reply
    /// ({"result": {"name", "types", "geometry": {"location", "viewport"}}, "status"}). A missing
    /// location leaves Latitude and Longitude null; a missing viewport leaves both corners at 0, 0.
    /// </summary>
    public class Place
    {
        public Place(JObject json)
        {
            var result = json?["result"];
            Name = result?["name"]?.Value<string>();
            Types = result?["types"]?.Select(t => t.Value<string>()).ToList() ?? new List<string>();
            Latitude = result?["geometry"]?["location"]?["lat"]?.Value<double?>();
            Longitude = result?["geometry"]?["location"]?["lng"]?.Value<double?>();
            NorthEast = ReadPosition(result?["geometry"]?["viewport"]?["northeast"]);
            SouthWest = ReadPosition(result?["geometry"]?["viewport"]?["southwest"]);
        }

        public string Name { get; }

        public List<string> Types { get; }

        public double? Latitude { get; }

        public double? Longitude { get; }

        public Position NorthEast { get; }

        public Position SouthWest { get; }

        private static Position ReadPosition(JToken corner)
        {
            return new Position(corner?["lat"]?.Value<double>() ?? 0, corner?["lng"]?.Value<double>() ?? 0);
        }
    }
}
