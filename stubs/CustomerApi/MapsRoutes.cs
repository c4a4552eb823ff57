// Stand-in backend: the maps place and geocode calls (/maps/api/...): autocomplete, place details,
// geocoding by city and state, reverse geocoding by lat/lng, answered from the seed cities, their
// zip codes and the listings' addresses.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace CustomerApi
{
    internal static class MapsRoutes
    {
        const int MaxPredictions = 5;
        const double ReverseGeocodeRadiusKm = 50;

        enum Kind
        {
            City,
            Zip,
            Address,
        }

        sealed class Place
        {
            public string PlaceId;
            public Kind Kind;
            public string Name;
            public string Secondary;
            public string[] Types;
            public double Lat;
            public double Lng;
            public LatLng SouthWest;
            public LatLng NorthEast;
            public object[] Components;
            public CitySeed City;

            public string Description => $"{Name}, {Secondary}";
        }

        /// <summary>
        /// No API key is read from the query, so every request is answered; the public Maps web
        /// services answer REQUEST_DENIED when the key is missing or invalid.
        /// </summary>
        public static void Map(WebApplication app)
        {
            app.MapGet("/maps/api/place/autocomplete/json", Autocomplete);
            app.MapGet("/maps/api/place/details/json", Details);
            app.MapGet("/maps/api/geocode/json", Geocode);
        }

        static object Component(string longName, string shortName, params string[] types) =>
            new { long_name = longName, short_name = shortName, types };

        static LatLng Around(double lat, double lng, double delta, int sign) =>
            new LatLng { Lat = Math.Round(lat + sign * delta, 6), Lng = Math.Round(lng + sign * delta, 6) };

        /// <summary>
        /// Cities, then their zip codes, then the listings' street addresses.
        /// </summary>
        static List<Place> Places(ApiState state)
        {
            var places = new List<Place>();
            foreach (var city in state.Seeds.Cities)
            {
                var cityComponents = new[]
                {
                    Component(city.Name, city.Name, "locality", "political"),
                    Component(city.County + " County", city.County + " County", "administrative_area_level_2", "political"),
                    Component(city.StateName, city.State, "administrative_area_level_1", "political"),
                    Component("United States", "US", "country", "political"),
                };
                // Place ids here are readable strings built from the city and state, the zip or
                // the listing id, while the public API hands out opaque ids.
                places.Add(new Place
                {
                    PlaceId = $"city-{ApiState.Slugify(city.Name)}-{city.State.ToLowerInvariant()}",
                    Kind = Kind.City,
                    Name = city.Name,
                    Secondary = $"{city.State}, USA",
                    Types = new[] { "locality", "political" },
                    Lat = city.Latitude,
                    Lng = city.Longitude,
                    SouthWest = city.SouthWest,
                    NorthEast = city.NorthEast,
                    Components = cityComponents,
                    City = city,
                });
                foreach (var zip in city.Zips)
                {
                    places.Add(new Place
                    {
                        PlaceId = $"zip-{zip.Zip}",
                        Kind = Kind.Zip,
                        Name = zip.Zip,
                        Secondary = $"{city.Name}, {city.State}, USA",
                        Types = new[] { "postal_code" },
                        Lat = zip.Lat,
                        Lng = zip.Lng,
                        SouthWest = Around(zip.Lat, zip.Lng, 0.02, -1),
                        NorthEast = Around(zip.Lat, zip.Lng, 0.02, 1),
                        Components = new[] { Component(zip.Zip, zip.Zip, "postal_code") }.Concat(cityComponents).ToArray(),
                        City = city,
                    });
                }
            }

            foreach (var listing in state.Listings)
            {
                var l = listing.Seed;
                var city = state.Seeds.Cities.FirstOrDefault(c => c.Name == l.City && c.State == l.State);
                var number = l.StreetAddress.Split(' ', 2);
                places.Add(new Place
                {
                    PlaceId = $"address-{listing.Id}",
                    Kind = Kind.Address,
                    Name = l.StreetAddress,
                    Secondary = $"{l.City}, {l.State}, USA",
                    Types = new[] { "premise", "street_address" },
                    Lat = l.Latitude,
                    Lng = l.Longitude,
                    SouthWest = Around(l.Latitude, l.Longitude, 0.002, -1),
                    NorthEast = Around(l.Latitude, l.Longitude, 0.002, 1),
                    Components = new[]
                    {
                        Component(number[0], number[0], "street_number"),
                        Component(number.Length > 1 ? number[1] : l.StreetAddress, number.Length > 1 ? number[1] : l.StreetAddress, "route"),
                        Component(l.City, l.City, "locality", "political"),
                        Component(city?.StateName ?? l.State, l.State, "administrative_area_level_1", "political"),
                        Component("United States", "US", "country", "political"),
                        Component(l.ZipCode, l.ZipCode, "postal_code"),
                    },
                    City = city,
                });
            }

            return places;
        }

        /// <summary>
        /// An "establishment" filter yields no predictions here, since the seeds hold no
        /// businesses, while the public API returns businesses for it.
        /// </summary>
        static bool KindAllowed(Kind kind, string types) => types switch
        {
            "(cities)" => kind == Kind.City,
            "(regions)" => kind != Kind.Address,
            "(postal_code)" or "postal_code" => kind == Kind.Zip,
            "address" => kind == Kind.Address,
            "establishment" => false,
            _ => true,
        };

        /// <summary>
        /// G1: places whose name starts with the input (or whose description contains it),
        /// filtered by types and components=country:us.
        /// </summary>
        static IResult Autocomplete(HttpRequest request)
        {
            var input = request.Query["input"].ToString().Trim();
            if (input.Length == 0)
            {
                return Json.Ok(new { status = "INVALID_REQUEST", predictions = Array.Empty<object>() });
            }

            var types = request.Query["types"].ToString();
            var components = request.Query["components"].ToString();
            var country = components.Split('|').Select(c => c.Split(':')).FirstOrDefault(c => c.Length == 2 && c[0] == "country")?[1];
            var state = CustomerApiServer.State;
            // Only seed cities, their zips and listing addresses can match, by name prefix or
            // description substring, and any country other than us gives nothing, unlike the
            // public API, which searches places worldwide.
            var predictions = string.IsNullOrEmpty(country) || country.Equals("us", StringComparison.OrdinalIgnoreCase)
                ? Places(state)
                    .Where(p => KindAllowed(p.Kind, types))
                    .Select(p => (Place: p, Rank: p.Name.StartsWith(input, StringComparison.OrdinalIgnoreCase) ? 0
                        : p.Description.Contains(input, StringComparison.OrdinalIgnoreCase) ? 1 : 2))
                    .Where(x => x.Rank < 2)
                    .OrderBy(x => x.Rank).ThenBy(x => x.Place.Kind)
                    .Take(MaxPredictions)
                    .Select(x => new
                    {
                        description = x.Place.Description,
                        place_id = x.Place.PlaceId,
                        reference = x.Place.PlaceId,
                        structured_formatting = new { main_text = x.Place.Name, secondary_text = x.Place.Secondary },
                        types = x.Place.Types.Concat(new[] { "geocode" }).ToArray(),
                    }).ToArray()
                : Array.Empty<object>();
            return Json.Ok(new { status = predictions.Length > 0 ? "OK" : "ZERO_RESULTS", predictions });
        }

        static object Corner(LatLng c) => new { lat = c.Lat, lng = c.Lng };

        static Dictionary<string, object> Result(Place p, bool withBounds)
        {
            var geometry = new Dictionary<string, object>
            {
                ["location"] = new { lat = p.Lat, lng = p.Lng },
                ["location_type"] = p.Kind == Kind.Address ? "ROOFTOP" : "APPROXIMATE",
                ["viewport"] = new { northeast = Corner(p.NorthEast), southwest = Corner(p.SouthWest) },
            };
            if (withBounds)
            {
                geometry["bounds"] = new { northeast = Corner(p.NorthEast), southwest = Corner(p.SouthWest) };
            }

            return new Dictionary<string, object>
            {
                ["address_components"] = p.Components,
                ["formatted_address"] = p.Kind == Kind.Zip ? $"{p.City.Name}, {p.City.State} {p.Name}, USA" : p.Description,
                ["geometry"] = geometry,
                ["name"] = p.Name,
                ["place_id"] = p.PlaceId,
                ["types"] = p.Types,
            };
        }

        /// <summary>
        /// G2: the place's details; "fields" (comma list) keeps only the fields named.
        /// </summary>
        static IResult Details(HttpRequest request)
        {
            var placeId = request.Query["placeid"].ToString();
            if (placeId.Length == 0)
            {
                placeId = request.Query["place_id"].ToString();
            }

            if (placeId.Length == 0)
            {
                return Json.Ok(new { status = "INVALID_REQUEST" });
            }

            var place = Places(CustomerApiServer.State).FirstOrDefault(p => p.PlaceId == placeId);
            if (place == null)
            {
                return Json.Ok(new { status = "NOT_FOUND" });
            }

            var result = Result(place, withBounds: false);
            var fields = request.Query["fields"].ToString().Split(',').Select(f => f.Trim().Split('/')[0]).Where(f => f.Length > 0).ToList();
            if (fields.Count > 0)
            {
                foreach (var key in result.Keys.Where(k => !fields.Any(f => k == f || k == f + "s")).ToList())
                {
                    result.Remove(key);
                }
            }

            return Json.Ok(new { status = "OK", html_attributions = Array.Empty<string>(), result });
        }

        /// <summary>
        /// G3 latlng=lat,lng: the zip code and city (locality) at the point (a city containing it,
        /// else the nearest within 50 km). G4 components=administrative_area:ST|locality:City: the
        /// city, with its bounds.
        /// </summary>
        static IResult Geocode(HttpRequest request)
        {
            var state = CustomerApiServer.State;
            var places = Places(state);
            var latlng = request.Query["latlng"].ToString();
            var components = request.Query["components"].ToString();
            List<Dictionary<string, object>> results;
            if (latlng.Length > 0)
            {
                if (!TryParseLatLng(latlng, out var lat, out var lng))
                {
                    return Json.Ok(new { status = "INVALID_REQUEST", results = Array.Empty<object>() });
                }

                // A point resolves only against seed cities, inside their bounds or within 50 km
                // of their centre, and gives at most a zip and a city; the public API returns a
                // street address first and answers for points anywhere.
                var cities = places.Where(p => p.Kind == Kind.City).ToList();
                var city = cities.FirstOrDefault(c => lat >= c.SouthWest.Lat && lat <= c.NorthEast.Lat && lng >= c.SouthWest.Lng && lng <= c.NorthEast.Lng)
                    ?? cities.Select(c => (City: c, Km: ListingRoutes.DistanceKm(lat, lng, c.Lat, c.Lng)))
                        .Where(x => x.Km <= ReverseGeocodeRadiusKm).OrderBy(x => x.Km).Select(x => x.City).FirstOrDefault();
                results = new List<Dictionary<string, object>>();
                if (city != null)
                {
                    var zip = places.Where(p => p.Kind == Kind.Zip && p.City == city.City)
                        .OrderBy(p => ListingRoutes.DistanceKm(lat, lng, p.Lat, p.Lng)).FirstOrDefault();
                    if (zip != null)
                    {
                        results.Add(Result(zip, withBounds: true));
                    }

                    results.Add(Result(city, withBounds: true));
                }
            }
            else if (components.Length > 0)
            {
                var parts = components.Split('|').Select(c => c.Split(':', 2)).Where(c => c.Length == 2)
                    .ToDictionary(c => c[0].Trim().ToLowerInvariant(), c => c[1].Trim(), StringComparer.Ordinal);
                parts.TryGetValue("locality", out var cityName);
                parts.TryGetValue("administrative_area", out var stateName);
                parts.TryGetValue("postal_code", out var zipCode);
                // Only locality and postal_code select results here, and a postal_code suppresses
                // city matches; the public API also geocodes from other components.
                results = places.Where(p =>
                        (p.Kind == Kind.City && cityName != null && zipCode == null && string.Equals(p.Name, cityName, StringComparison.OrdinalIgnoreCase)
                            || p.Kind == Kind.Zip && zipCode != null && p.Name == zipCode)
                        && (stateName == null || string.Equals(p.City.State, stateName, StringComparison.OrdinalIgnoreCase)
                            || string.Equals(p.City.StateName, stateName, StringComparison.OrdinalIgnoreCase)))
                    .Select(p => Result(p, withBounds: true)).ToList();
            }
            else
            {
                // A request with only an address parameter is refused here, while the public API
                // geocodes free-text addresses.
                return Json.Ok(new { status = "INVALID_REQUEST", results = Array.Empty<object>() });
            }

            return Json.Ok(new { status = results.Count > 0 ? "OK" : "ZERO_RESULTS", results });
        }

        /// <summary>
        /// "lat,lng" with invariant decimals, or with decimal commas ("33,45,-112,07").
        /// </summary>
        static bool TryParseLatLng(string text, out double lat, out double lng)
        {
            var parts = text.Split(',');
            if (parts.Length == 4)
            {
                parts = new[] { parts[0] + "." + parts[1], parts[2] + "." + parts[3] };
            }

            lat = lng = 0;
            return parts.Length == 2
                && double.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out lat)
                && double.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out lng);
        }
    }
}
