/*
 * Plain classes that mirror a geocoding JSON response through their JsonProperty names, filled by
 * Newtonsoft deserialization with no logic of their own. GeoCodeResult holds a status, a plus code
 * and an array of GeoCode entries. Each entry carries address components, a formatted address, a
 * place id, types and a geometry whose location and viewport corners are Coordinates. Any field
 * absent from the JSON leaves its property null.
 */
using Newtonsoft.Json;


namespace CustomerApp.Common.Places
{ 
    public class GeoCodeResult
    {
        [JsonProperty("plus_code")]
        public PlusCode PlusCode { get; set; }

        [JsonProperty("results")]
        public GeoCode[] Results { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }
    }

    public class GeoCode
    {
        [JsonProperty("address_components")]
        public GeoCodeAddressComponent[] AddressComponents { get; set; }

        [JsonProperty("formatted_address")]
        public string FormattedAddress { get; set; }

        [JsonProperty("geometry")]
        public GeoCodeGeometry Geometry { get; set; }

        [JsonProperty("place_id")]
        public string PlaceId { get; set; }

        [JsonProperty("types")]
        public string[] Types { get; set; }
    }

    public class GeoCodeGeometry
    {
        [JsonProperty("location")]
        public Coordinates Location { get; set; }

        [JsonProperty("location_type")]
        public string LocationType { get; set; }

        [JsonProperty("viewport")]
        public ViewPort ViewPort { get; set; }
    }

    /// <summary>
    /// The viewport is a rectangle given by its north-east and south-west corners.
    /// </summary>
    public class ViewPort
    {
        [JsonProperty("northeast")]
        public Coordinates NorthEast { get; set; }

        [JsonProperty("southwest")]
        public Coordinates SouthWest { get; set; }
    }

    /// <summary>
    /// The coordinates are nullable, so a missing lat or lng stays null instead of reading as 0,
    /// which is a valid coordinate.
    /// </summary>
    public class Coordinates
    {
        [JsonProperty("lat")]
        public double? Latitude { get; set; }

        [JsonProperty("lng")]
        public double? Longitude { get; set; }
    }

    /// <summary>
    /// This has the same fields as AddressComponent but with setters, so the deserializer can fill
    /// it; AddressComponent is built by hand through FromJSON instead.
    /// </summary>
    public class GeoCodeAddressComponent
    {
        [JsonProperty("long_name")]
        public string LongName { get; set; }


        [JsonProperty("short_name")]
        public string ShortName { get; set; }

        [JsonProperty("types")]
        public string[] Types { get; set; }
    }

    /// <summary>
    /// Both codes are kept as the raw strings from the response.
    /// </summary>
    public class PlusCode
    {
        [JsonProperty("compound_code")]
        public string CompoundCode { get; set; }


        [JsonProperty("global_code")]
        public string GlobalCode { get; set; }
    }

    
}
