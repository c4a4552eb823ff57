/*
 * Wraps the Google Maps place details, geocoding and place autocomplete endpoints behind async
 * methods. Each network method builds its request URL with a matching Create...Uri method, sends
 * one GET, and turns the JSON body into an app model. They share one shape: pick an HttpClient
 * over the optional injected handler, treat a non-success status or a body of exactly "ERROR" as
 * failure, parse, and otherwise log and return null. MapsApiUrl is read again on every URL build,
 * so a change to the environment variable takes effect on the next call. The handler is the only
 * state this class holds.
 */
using CustomerApp.Common.Models;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Net.Http;
using CustomerApp.Common.Places;
using CustomerApp.Common.Interfaces;
using System.Threading.Tasks;
using Newtonsoft.Json;
using CustomerApp.Common.Extensions;

namespace CustomerApp.Services
{
    /// <summary>
    /// Inherits _Logger and RaisePropertyChanged from BaseService, since neither is declared in
    /// this class.
    /// </summary>
    public class PlacesService : BaseService, IPlaces
    {
        /// <summary>
        /// Backing field for _Handler; while it is null, every request goes through a plain
        /// HttpClient.
        /// </summary>
        private HttpMessageHandler _handler;

        /// <summary>
        /// GOOGLE_MAPS_API_URL points the calls at another host, such as a local stand-in.
        /// </summary>
        private static string MapsApiUrl => Environment.GetEnvironmentVariable("GOOGLE_MAPS_API_URL") ?? "https://maps.googleapis.com";

        public HttpMessageHandler _Handler
        {
            get { return _handler; }

            set
            {
                // Assigning the same handler again returns early, so no PropertyChanged event is
                // raised for a value that did not change.
                if (Equals(_handler, value))
                {
                    return;
                }

                _handler = value;
                RaisePropertyChanged(nameof(_Handler));
            }
        }

        //
        // GetPlace
        //
        public async Task<Place> GetPlace(string placeID, string apiKey, PlacesFieldList fields = null)
        {
            // A null field list is replaced with PlacesFieldList.ALL, so callers that pass nothing
            // ask for every field.
            if (fields == null)
            {
                fields = PlacesFieldList.ALL;
            }

            try
            {
                string MyUrl = CreateDetailsRequestUri(placeID, apiKey, fields);

                // A new client is made per call; when a handler is set, the request is sent
                // through it instead of the default network stack.
                var client = _Handler != null
                    ? new HttpClient(_Handler)
                    : new HttpClient();

                var request = new HttpRequestMessage(HttpMethod.Get, MyUrl);

                HttpResponseMessage response = await client.SendAsync(request);

                // Any non-2xx status ends the call with null without reading the body.
                if (!response.IsSuccessStatusCode)
                {
                    _Logger.Error("PlacesBar HTTP issue: PlacesBar HTTP request denied.");
                    return null;
                }

                var jsonResult = await response.Content.ReadAsStringAsync();
                // Only a body equal to the exact text "ERROR" is treated as a service error here;
                // any other body goes on to JSON parsing.
                if (jsonResult == "ERROR")
                {
                    _Logger.Error("PlacesBar HTTP issue: PlacesSearchBar Google Places API returned ERROR");
                    return null;
                }
                else
                {
                    // The whole parsed response object is handed to Place, which reads the fields
                    // it needs from it.
                    return new Place(JObject.Parse(jsonResult));
                }
            }
            catch (Exception e)
            {
                // Network, timeout and JSON parse failures all land here, so the caller sees the
                // same null for every kind of failure.
                _Logger.Error("PlacesBar HTTP issue: " + e.Message, e);
                return null;
            }
        }

        //
        // CreateDetailsRequestUri
        //
        public string CreateDetailsRequestUri(string place_id, string apiKey, PlacesFieldList fields)
        {
            string uri = MapsApiUrl + "/maps/api/place/details/json";

            // The place id is escaped; the key and the field list are appended exactly as given.
            uri += "?placeid=" + Uri.EscapeUriString(place_id);
            uri += "&key=" + apiKey;

            // Example: place_id "abc", key "K" and a non-empty list give
            // ".../place/details/json?placeid=abc&key=K&fields=" followed by the list's ToString
            // text; an empty list leaves &fields out.
            if (!fields.IsEmpty())
            {
                uri += string.Format("&fields={0}", fields);
            }

            return uri;
        }

        //
        // GetBoundaryFromCityStateAsync
        //
        public async Task<Boundary> GetBoundaryFromCityStateAsync(string city, string state, string apiKey)
        {
            try
            {
                string MyUrl = CreateGeocodingUri(city, state, apiKey);

                var client = _Handler != null
                    ? new HttpClient(_Handler)
                    : new HttpClient();

                var request = new HttpRequestMessage(HttpMethod.Get, MyUrl);

                HttpResponseMessage response = await client.SendAsync(request);

                if (!response.IsSuccessStatusCode)
                {
                    _Logger.Error("PlacesBar HTTP issue: PlacesBar HTTP request denied.");
                    return null;
                }

                var jsonResult = await response.Content.ReadAsStringAsync();
                if (jsonResult == "ERROR")
                {
                    _Logger.Error("PlacesBar HTTP issue: PlacesSearchBar Google Places API returned ERROR");
                    return null;
                }
                else
                {
                    // Maps each result to its geometry.bounds token and keeps only the first one,
                    // so only the first result is ever looked at; a missing "results" array yields
                    // null through the ?. chain.
                    var boundsResponse = JObject.Parse(jsonResult)["results"]?.Value<JArray>()?.Select(x => x?["geometry"]?["bounds"])?.SafeFirstOrDefault();
                    // With no bounds on the first result, the method falls through to the null
                    // return below.
                    if (boundsResponse.IsNotNull())
                    {
                        // Each missing lat or lng becomes 0; bounds whose northeast corner lacks
                        // "lat" give NorthEast (0, lng) rather than failing.
                        return new Boundary
                        {
                            NorthEast = new Coordinate(
                                boundsResponse.Value<JObject>()["northeast"]?["lat"]?.Value<double>() ?? 0,
                                boundsResponse.Value<JObject>()["northeast"]?["lng"]?.Value<double>() ?? 0),
                            SouthWest = new Coordinate(
                                boundsResponse.Value<JObject>()["southwest"]?["lat"]?.Value<double>() ?? 0,
                                boundsResponse.Value<JObject>()["southwest"]?["lng"]?.Value<double>() ?? 0),
                        };
                    }
                    return null;
                }
            }
            catch (Exception e)
            {
                _Logger.Error("PlacesBar HTTP issue: " + e.Message, e);
                return null;
            }
        }

        //
        // CreateGeocodingUri
        //
        public string CreateGeocodingUri(string city, string state, string apiKey)
        {
            // Example: city "San Jose", state "CA", key "K" gives
            // "/maps/api/geocode/json?components=administrative_area:CA|locality:San%20Jose&key=K";
            // only the city is escaped.
            return MapsApiUrl + "/maps/api/geocode/json?components=" + $"administrative_area:{state}|locality:{Uri.EscapeUriString(city)}" + "&key=" + apiKey;
        }

        //
        // GetGeocode
        //
        public async Task<SaveSearchCityStateZip> GetGeocode(string latitude, string longitude, string apiKey)
        {
            try
            {
                string MyUrl = CreateGeocodeRequestUri(latitude, longitude, apiKey);

                var client = _Handler != null
                    ? new HttpClient(_Handler)
                    : new HttpClient();

                var request = new HttpRequestMessage(HttpMethod.Get, MyUrl);

                HttpResponseMessage response = await client.SendAsync(request);

                if (!response.IsSuccessStatusCode)
                {
                    _Logger.Error("GetGeocode HTTP issue: GetGeocode HTTP request denied.");
                    return null;
                }

                var jsonResult = await response.Content.ReadAsStringAsync();
                if (jsonResult == "ERROR")
                {
                    _Logger.Error("GetGeocode HTTP issue: Google GetGeocode API returned ERROR");
                    return null;
                }
                else
                {
                    // Deserializes into GeoCodeResult and keeps the first result tagged
                    // "locality"; a missing Results list also yields null.
                    var geoCode = JsonConvert.DeserializeObject<GeoCodeResult>(jsonResult)?.Results?.SafeFirstOrDefault(x => x.Types.Contains("locality"));
                    // No locality result means no city can be named, so this is logged and null is
                    // returned.
                    if (geoCode.IsNull())
                    {
                        _Logger.Error($"GetGeocode no locality found for lat/long {latitude},{longitude}");
                        return null;
                    }
                    // City comes from the component tagged "locality" and State from the one
                    // tagged "administrative_area_level_1", both short names in lower case; either
                    // stays null when its component is absent.
                    return new SaveSearchCityStateZip
                    {
                        City = geoCode.AddressComponents?.SafeFirstOrDefault(a => a.Types.Contains("locality"))?.ShortName.NullSafeToLower(),
                        State = geoCode.AddressComponents?.SafeFirstOrDefault(a => a.Types.Contains("administrative_area_level_1"))?.ShortName?.NullSafeToLower()
                    };
                }
            }
            catch (Exception e)
            {
                _Logger.Error("GetGeocode HTTP issue: " + e.Message, e);
                return null;
            }
        }

        //
        // CreateGeocodeRequestUri
        //
        public string CreateGeocodeRequestUri(string latitude, string longitude, string apiKey)
        {
            string uri = MapsApiUrl + "/maps/api/geocode/json";

            // The coordinate strings are joined unchanged, so "47.6" and "-122.3" give
            // "?latlng=47.6,-122.3&key=K".
            uri += "?latlng=" + latitude + "," + longitude + "&key=" + apiKey;

            return uri;
        }

        //
        // GetPlaces
        //
        public async Task<AutoCompleteResult> GetPlaces(string newTextValue, string apiKey, LocationBias bias, Components components, PlaceType type, GoogleAPILanguage language)
        {
            // An empty or null key is rejected before any request is built or sent.
            if (String.IsNullOrEmpty(apiKey))
            {
                _Logger.Error("You have not assigned a Google API key to PlacesBar");
                return null;
            }

            try
            {
                string MyUrl = CreatePredictionsUri(
                    newTextValue, 
                    apiKey, 
                    bias, 
                    components, 
                    type,
                    language);

                var client = _Handler != null
                    ? new HttpClient(_Handler)
                    : new HttpClient();

                var request = new HttpRequestMessage(HttpMethod.Get, MyUrl);

                HttpResponseMessage response = await client.SendAsync(request);

                if (!response.IsSuccessStatusCode)
                {
                    _Logger.Error("PlacesBar HTTP issue: PlacesBar HTTP request denied.");
                    return null;
                }

                var jsonResult = await response.Content.ReadAsStringAsync();
                if (jsonResult == "ERROR")
                {
                    _Logger.Error("PlacesBar HTTP issue: PlacesSearchBar Google Places API returned ERROR");
                    return null;
                }
                else
                {
                    // Parsing and mapping the predictions is left to AutoCompleteResult.FromJson;
                    // a parse error is caught below.
                    return AutoCompleteResult.FromJson(JObject.Parse(jsonResult));
                }
            }
            catch (Exception e)
            {
                _Logger.Error("PlacesBar HTTP issue: " + e.Message, e);
                return null;
            }
        }

        //
        // CreatePredictionsUri
        //
        public string CreatePredictionsUri(
            string newTextValue,
            string apiKey,
            LocationBias bias,
            Components components,
            PlaceType type,
            GoogleAPILanguage language)
        {
            string uri = MapsApiUrl + "/maps/api/place/autocomplete/json";
            // EscapeDataString also escapes reserved characters, so typed text such as "A&B"
            // becomes "A%26B" and cannot split the query string.
            string newValue = Uri.EscapeDataString(newTextValue);

            var placeTypeValue = PlaceTypeValue(type);

            // The types parameter is always written, so PlaceType.All produces "&types=&key=...".
            uri += "?input=" + newValue + "&types=" + placeTypeValue + "&key=" + apiKey;

            // The bias text, and the components text after it, are appended directly after the key
            // with no separator added here.
            if (bias != null)
            {
                uri += bias.ToString();
            }

            if (components != null)
            {
                uri += components.ToString();
            }

            // GoogleAPILanguage.None leaves the language parameter out of the URL.
            if (language != GoogleAPILanguage.None)
            {
                uri += "&Language=" + GoogleAPILanguageHelper.ToAPIString(language);
            }

            return uri;
        }

        //
        // PlaceTypeValue
        //
        public string PlaceTypeValue(PlaceType type)
        {
            // Maps the enum to the autocomplete types value; the collection types keep their
            // parentheses, and All or any unlisted value gives an empty string.
            switch (type)
            {
                case PlaceType.All:
                    return "";
                case PlaceType.Geocode:
                    return "geocode";
                case PlaceType.Address:
                    return "address";
                case PlaceType.Establishment:
                    return "establishment";
                case PlaceType.Regions:
                    return "(regions)";
                case PlaceType.Cities:
                    return "(cities)";
                case PlaceType.PostalCodes:
                    return "(postal_code)";
                default:
                    return "";
            }
        }
    }
}
