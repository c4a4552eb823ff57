// Stand-in backend: the listings API (/api/listings/v1): search with filters, bounds, sort and
// paging; one listing; listings by ids; nearby listings; map markers. All from the seed listings.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace CustomerApi
{
    internal static class ListingRoutes
    {
        const string Base = "/api/listings/v1";
        const double NearbyRadiusKm = 16;
        const int NearbyCount = 10;

        internal sealed class CoordinateBody
        {
            public double? Latitude { get; set; }
            public double? Longitude { get; set; }
            public double? Lat { get; set; }
            public double? Lng { get; set; }

            public double? LatValue => Latitude ?? Lat;
            public double? LngValue => Longitude ?? Lng;
        }

        internal sealed class BoundaryBody
        {
            public CoordinateBody NorthEast { get; set; }
            public CoordinateBody SouthWest { get; set; }
        }

        /// <summary>
        /// The filters the app sends (ListingsFilters, or the nearby query). The flag limiting
        /// results to source-1 listings has a wire name ending in "HomesOnly" and is read from the
        /// extension data.
        /// </summary>
        internal sealed class FiltersBody
        {
            public BoundaryBody Boundary { get; set; }
            public bool ClusterResults { get; set; }
            public double? MinimumPrice { get; set; }
            public double? MaximumPrice { get; set; }
            public int? MinimumSquareFootage { get; set; }
            public int? MaximumSquareFootage { get; set; }
            public int? MinimumBedrooms { get; set; }
            public int? MaximumBedrooms { get; set; }
            public double? MinimumBathrooms { get; set; }
            public double? MaximumBathrooms { get; set; }
            public int? MinimumLotSize { get; set; }
            public int? MaximumLotSize { get; set; }
            public int? MinimumYearBuilt { get; set; }
            public int? MaximumYearBuilt { get; set; }
            public bool InstantAccessOnly { get; set; }
            public bool MustHavePool { get; set; }
            public bool? IncludeForSale { get; set; }
            public bool? IncludeComingSoon { get; set; }
            public bool? IncludeUnderContract { get; set; }
            public string City { get; set; }
            public string ZipCode { get; set; }
            public string PropertyType { get; set; }
            public string HousePlan { get; set; }

            [JsonExtensionData]
            public Dictionary<string, JsonElement> Extra { get; set; }

            public bool OwnHomesOnly { get; set; }

            public void ReadExtra()
            {
                var flag = Extra?.FirstOrDefault(p => p.Key.EndsWith("HomesOnly", StringComparison.OrdinalIgnoreCase));
                OwnHomesOnly = flag?.Value.ValueKind == JsonValueKind.True
                    || (flag?.Value.ValueKind == JsonValueKind.String && bool.TryParse(flag.Value.Value.GetString(), out var parsed) && parsed);
            }
        }

        sealed class SortBody
        {
            public int SortBy { get; set; }
            public CoordinateBody Coordinate { get; set; }
        }

        sealed class SearchBody
        {
            public FiltersBody Filters { get; set; }
            public int? Top { get; set; }
            public int? Skip { get; set; }
            public SortBody SortByCriteria { get; set; }
        }

        sealed class ByIdsBody
        {
            public int PageSize { get; set; } = 20;
            public int PageNumber { get; set; } = 1;
            public List<JsonNode> Ids { get; set; }
        }

        public static void Map(WebApplication app)
        {
            app.MapPost(Base + "/", Search);
            app.MapGet(Base + "/{id}", ById);
            app.MapPost(Base + "/getListingsByIds", ByIds);
            app.MapGet(Base + "/{id}/nearby", Nearby);
            app.MapPost(Base + "/markers", Markers);
        }

        internal static bool IsOnMarketStatus(string status) =>
            status is "Active" or "ForSale" or "ComingSoon" or "UnderContract" or "Pending";

        // ---- Filtering and sorting ------------------------------------------------------------

        static bool InRange(double value, double? min, double? max) => (min == null || value >= min) && (max == null || value <= max);

        static HashSet<string> ListOf(string text) =>
            new HashSet<string>(text.Split(',').Select(s => s.Trim()).Where(s => s.Length > 0), StringComparer.OrdinalIgnoreCase);

        static bool Matches(ListingRecord listing, FiltersBody f)
        {
            var l = listing.Seed;
            var status = l.Status switch
            {
                "Active" or "ForSale" => f.IncludeForSale ?? true,
                "ComingSoon" => f.IncludeComingSoon ?? true,
                "UnderContract" or "Pending" => f.IncludeUnderContract ?? true,
                _ => false,
            };
            if (!status)
            {
                return false;
            }

            var sw = f.Boundary?.SouthWest;
            var ne = f.Boundary?.NorthEast;
            if (sw?.LatValue != null && ne?.LatValue != null && sw.LngValue != null && ne.LngValue != null
                && !(l.Latitude >= sw.LatValue && l.Latitude <= ne.LatValue && l.Longitude >= sw.LngValue && l.Longitude <= ne.LngValue))
            {
                return false;
            }

            if (!InRange((double)l.Price, f.MinimumPrice, f.MaximumPrice)
                || !InRange(l.SquareFootage, f.MinimumSquareFootage, f.MaximumSquareFootage)
                || !InRange(l.Bedrooms, f.MinimumBedrooms, f.MaximumBedrooms)
                || !InRange(l.Bathrooms, f.MinimumBathrooms, f.MaximumBathrooms)
                || !InRange(l.LotSize ?? 0, f.MinimumLotSize, f.MaximumLotSize)
                || !InRange(l.Year, f.MinimumYearBuilt, f.MaximumYearBuilt))
            {
                return false;
            }

            if ((f.InstantAccessOnly && !l.InstantAccess) || (f.OwnHomesOnly && l.Source != 1) || (f.MustHavePool && !l.Pool))
            {
                return false;
            }

            if (!string.IsNullOrEmpty(f.City) && !string.Equals(f.City.Trim(), l.City, StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            if (!string.IsNullOrEmpty(f.ZipCode) && !string.Equals(f.ZipCode.Trim(), l.ZipCode, StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            // null or "" = any type; otherwise a comma list (" " alone = none).
            if (!string.IsNullOrEmpty(f.PropertyType) && !ListOf(f.PropertyType).Contains(l.PropertyType))
            {
                return false;
            }

            return string.IsNullOrEmpty(f.HousePlan) || ListOf(f.HousePlan).Contains(l.HousePlan);
        }

        /// <summary>
        /// Great-circle distance in kilometres.
        /// </summary>
        internal static double DistanceKm(double lat1, double lng1, double lat2, double lng2)
        {
            const double toRad = Math.PI / 180;
            var dLat = (lat2 - lat1) * toRad;
            var dLng = (lng2 - lng1) * toRad;
            var a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2)
                + Math.Cos(lat1 * toRad) * Math.Cos(lat2 * toRad) * Math.Sin(dLng / 2) * Math.Sin(dLng / 2);
            return 6371 * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
        }

        /// <summary>
        /// SortBy: 1 Recommended (source 1, instant access, open house, newest), 2 newest,
        /// 3 lowest price, 4 highest price, 5 largest, 6 nearest the coordinate (else the box
        /// centre); 0 or unknown keeps the seed order.
        /// </summary>
        static IEnumerable<ListingRecord> Sort(IEnumerable<ListingRecord> listings, SortBody sort, FiltersBody filters)
        {
            switch (sort?.SortBy ?? 0)
            {
                case 1:
                    return listings.OrderBy(l => l.Seed.Source == 1 ? 0 : 1).ThenBy(l => l.Seed.InstantAccess ? 0 : 1)
                        .ThenBy(l => l.OpenHouseStart == null ? 1 : 0).ThenByDescending(l => l.ListingDate).ThenBy(l => l.Id, StringComparer.Ordinal);
                case 2:
                    return listings.OrderByDescending(l => l.ListingDate).ThenBy(l => l.Id, StringComparer.Ordinal);
                case 3:
                    return listings.OrderBy(l => l.Seed.Price).ThenBy(l => l.Id, StringComparer.Ordinal);
                case 4:
                    return listings.OrderByDescending(l => l.Seed.Price).ThenBy(l => l.Id, StringComparer.Ordinal);
                case 5:
                    return listings.OrderByDescending(l => l.Seed.SquareFootage).ThenBy(l => l.Id, StringComparer.Ordinal);
                case 6:
                    var lat = sort.Coordinate?.LatValue;
                    var lng = sort.Coordinate?.LngValue;
                    var box = filters?.Boundary;
                    if ((lat == null || lng == null) && box?.NorthEast?.LatValue != null && box.SouthWest?.LatValue != null)
                    {
                        lat = (box.NorthEast.LatValue + box.SouthWest.LatValue) / 2;
                        lng = (box.NorthEast.LngValue + box.SouthWest.LngValue) / 2;
                    }

                    return lat == null || lng == null
                        ? listings
                        : listings.OrderBy(l => DistanceKm(lat.Value, lng.Value, l.Seed.Latitude, l.Seed.Longitude));
                default:
                    return listings;
            }
        }

        // ---- Wire forms -----------------------------------------------------------------------

        static string PhotoUrl(string baseUrl, ListingRecord l, int number) => $"{baseUrl}/images/listings/{l.Id}/{number}.png";

        static object OpenTime(ListingRecord l) =>
            l.OpenHouseStart == null ? null : new { startDateTime = Json.Iso(l.OpenHouseStart.Value), endDateTime = Json.Iso(l.OpenHouseEnd.Value) };

        static object[] OpenHomes(ListingRecord l, string baseUrl) =>
            l.OpenHouseStart == null
                ? Array.Empty<object>()
                : new object[] { new { url = $"{baseUrl}/homes/{l.Id}/{l.Slug}", openHomeTimes = new[] { OpenTime(l) } } };

        /// <summary>
        /// The ListingSummary wire form.
        /// </summary>
        static object Summary(ListingRecord listing, string baseUrl)
        {
            var l = listing.Seed;
            return new
            {
                id = listing.Id,
                source = l.Source,
                address = l.StreetAddress,
                city = l.City,
                state = l.State,
                zipcode = l.ZipCode,
                coordinate = new { latitude = l.Latitude, longitude = l.Longitude },
                price = (double)l.Price,
                beds = l.Bedrooms,
                bath = l.Bathrooms,
                footage = l.SquareFootage,
                image = PhotoUrl(baseUrl, listing, 1),
                slug = listing.Slug,
                status = l.Status,
                propertyType = l.PropertyType,
                isInstantAccess = l.InstantAccess,
                inGatedCommunity = l.Gated,
                listingDate = Json.Iso(listing.ListingDate),
                nextOpenHomeTime = OpenTime(listing),
                openHomes = OpenHomes(listing, baseUrl),
                uTourHomesGuid = listing.TourGuid,
            };
        }

        static string Describe(ListingRecord listing)
        {
            var l = listing.Seed;
            var baths = l.Bathrooms.ToString(CultureInfo.InvariantCulture);
            var pool = l.Pool ? " with an in-ground pool" : string.Empty;
            return $"A {l.Bedrooms}-bedroom, {baths}-bath {l.HousePlan.ToLowerInvariant()} home of {l.SquareFootage} sq ft in {l.City}{pool}, built in {l.Year}. {l.Parking}, {l.Roof.ToLowerInvariant()} roof.";
        }

        /// <summary>
        /// The Listing wire form (L3).
        /// </summary>
        static object Detail(ApiState state, ListingRecord listing, string baseUrl)
        {
            var l = listing.Seed;
            state.Seeds.Settings.SourceNames.TryGetValue(l.Source.ToString(CultureInfo.InvariantCulture), out var sourceName);
            return new
            {
                id = listing.Id,
                source = sourceName ?? "Unknown",
                status = l.Status,
                isComingSoon = l.Status == "ComingSoon",
                isUnderContract = l.Status is "UnderContract" or "Pending",
                actualCloseDateTime = l.Status == "Sold" ? Json.Iso(listing.ListingDate.AddDays(30)) : null,
                addressSlug = listing.Slug,
                streetAddress = l.StreetAddress,
                city = l.City,
                state = l.State,
                zipCode = l.ZipCode,
                county = listing.County,
                market = listing.Market,
                coordinate = new { latitude = l.Latitude, longitude = l.Longitude },
                apn = $"{l.ZipCode.Substring(2)}-{listing.Id.Split('-')[1]}",
                currentListPrice = l.Price,
                bedrooms = l.Bedrooms,
                bathrooms = l.Bathrooms,
                squareFootage = l.SquareFootage,
                lotSize = l.LotSize,
                year = l.Year,
                housePlan = l.HousePlan,
                propertyType = l.PropertyType,
                parking = l.Parking,
                roof = l.Roof,
                construction = l.Construction,
                solar = l.Solar,
                inGroundPool = l.Pool,
                inGroundSpa = l.Spa,
                inGatedCommunity = l.Gated,
                hasHOA = l.HoaPayment != null,
                hoaPayment = l.HoaPayment,
                hoaPaymentFrequency = l.HoaPayment != null ? "Monthly" : null,
                isInstantAccess = l.InstantAccess,
                isConcierge = false,
                uTourHomesGuid = listing.TourGuid,
                listingDate = Json.Iso(listing.ListingDate),
                description = Describe(listing),
                images = Enumerable.Range(1, Math.Max(1, l.Photos)).Select(n => PhotoUrl(baseUrl, listing, n)).ToArray(),
                defaultImageId = 1,
                listingAgentName = l.Source == 1 ? null : "Listing Agent",
                brokerName = l.Source == 1 ? null : "Area Realty",
                mlsListingId = l.Source == 1 ? null : "MLS" + listing.Id.Split('-')[1],
                mlsSource = l.Source == 1 ? null : "Regional MLS",
                mlsDisclaimer = l.Source == 1 ? null : "Listing information is deemed reliable but not guaranteed.",
                mlsLastUpdated = l.Source == 1 ? null : Json.Iso(state.StartedUtc.Date),
                mlsLogo = (string)null,
                model3D = (string)null,
                tour3D = (string)null,
                nextOpenHomeTime = OpenTime(listing),
                openHomes = OpenHomes(listing, baseUrl),
            };
        }

        static object Page(IEnumerable<ListingRecord> listings, int total, string baseUrl) =>
            new { dispositions = listings.Select(l => Summary(l, baseUrl)).ToArray(), totalDispositions = total };

        // ---- Routes ---------------------------------------------------------------------------

        /// <summary>
        /// L2: filtered, sorted; totalDispositions counts the matches before skip/top.
        /// </summary>
        static async Task<IResult> Search(HttpRequest request)
        {
            var body = await Json.ReadAsync<SearchBody>(request).ConfigureAwait(false) ?? new SearchBody();
            var filters = body.Filters ?? new FiltersBody();
            filters.ReadExtra();
            var state = CustomerApiServer.State;
            var matches = Sort(state.Listings.Where(l => Matches(l, filters)), body.SortByCriteria, filters).ToList();
            var page = matches.Skip(Math.Max(0, body.Skip ?? 0)).Take(body.Top is int top && top >= 0 ? top : int.MaxValue);
            return Json.Ok(Page(page, matches.Count, ApiState.BaseUrl(request)));
        }

        /// <summary>
        /// L3: any seeded listing, off-market ones included; 404 otherwise.
        /// </summary>
        static IResult ById(HttpRequest request, string id)
        {
            var state = CustomerApiServer.State;
            return state.ListingsById.TryGetValue(id ?? string.Empty, out var listing)
                ? Json.Ok(Detail(state, listing, ApiState.BaseUrl(request)))
                : Results.NotFound();
        }

        /// <summary>
        /// An id as "op-123" text, or as {source, id} when sent without the id converter.
        /// </summary>
        static string IdText(JsonNode node)
        {
            if (node is JsonValue value && value.TryGetValue<string>(out var text))
            {
                return text;
            }

            if (node is JsonObject obj)
            {
                var source = obj.FirstOrDefault(p => p.Key.Equals("source", StringComparison.OrdinalIgnoreCase)).Value?.ToString();
                var raw = obj.FirstOrDefault(p => p.Key.Equals("id", StringComparison.OrdinalIgnoreCase)).Value?.ToString();
                var prefix = source switch { "1" => "op", "2" => "oc", _ => source?.ToLowerInvariant() };
                return $"{prefix}-{raw}";
            }

            return null;
        }

        /// <summary>
        /// L4: the on-market listings among the ids, in the ids' order, paged.
        /// </summary>
        static async Task<IResult> ByIds(HttpRequest request)
        {
            var body = await Json.ReadAsync<ByIdsBody>(request).ConfigureAwait(false) ?? new ByIdsBody();
            var state = CustomerApiServer.State;
            var found = (body.Ids ?? new List<JsonNode>()).Select(IdText).Where(id => id != null).Distinct(StringComparer.OrdinalIgnoreCase)
                .Select(id => state.ListingsById.TryGetValue(id, out var l) ? l : null)
                .Where(l => l != null && l.OnMarket).ToList();
            var size = body.PageSize > 0 ? body.PageSize : 20;
            var number = body.PageNumber > 0 ? body.PageNumber : 1;
            return Json.Ok(Page(found.Skip((number - 1) * size).Take(size), found.Count, ApiState.BaseUrl(request)));
        }

        /// <summary>
        /// L5: up to 10 listings matching the query filters within 16 km of the listing, nearest
        /// first, the listing itself left out.
        /// </summary>
        static IResult Nearby(HttpRequest request, string id)
        {
            var state = CustomerApiServer.State;
            if (!state.ListingsById.TryGetValue(id ?? string.Empty, out var origin))
            {
                return Results.NotFound();
            }

            var filters = FiltersFromQuery(request.Query);
            var near = state.Listings.Where(l => l != origin && Matches(l, filters))
                .Select(l => (Listing: l, Km: DistanceKm(origin.Seed.Latitude, origin.Seed.Longitude, l.Seed.Latitude, l.Seed.Longitude)))
                .Where(x => x.Km <= NearbyRadiusKm).OrderBy(x => x.Km).Select(x => x.Listing).ToList();
            return Json.Ok(Page(near.Take(NearbyCount), near.Count, ApiState.BaseUrl(request)));
        }

        static FiltersBody FiltersFromQuery(IQueryCollection query)
        {
            string Text(string name) => query.TryGetValue(name, out var v) ? v.ToString() : null;
            double? Number(string name) =>
                double.TryParse(Text(name), NumberStyles.Float, CultureInfo.InvariantCulture, out var d) ? d : null;
            int? Whole(string name) => Number(name) is double d ? (int)d : null;
            bool? Flag(string name) => bool.TryParse(Text(name), out var b) ? b : null;

            return new FiltersBody
            {
                MinimumPrice = Number("minimumPrice"),
                MaximumPrice = Number("maximumPrice"),
                MinimumSquareFootage = Whole("minimumSquareFootage"),
                MaximumSquareFootage = Whole("maximumSquareFootage"),
                MinimumBedrooms = Whole("minimumBedrooms"),
                MaximumBedrooms = Whole("maximumBedrooms"),
                MinimumBathrooms = Number("minimumBathrooms"),
                MaximumBathrooms = Number("maximumBathrooms"),
                MinimumLotSize = Whole("minimumLotSize"),
                MaximumLotSize = Whole("maximumLotSize"),
                MinimumYearBuilt = Whole("minimumYearBuilt"),
                MaximumYearBuilt = Whole("maximumYearBuilt"),
                InstantAccessOnly = Flag("instantAccessOnly") ?? false,
                OwnHomesOnly = query.Keys.Any(k => k.EndsWith("HomesOnly", StringComparison.OrdinalIgnoreCase) && bool.TryParse(query[k], out var b) && b),
                MustHavePool = Flag("mustHavePool") ?? false,
                IncludeForSale = Flag("includeForSale"),
                IncludeComingSoon = Flag("includeComingSoon"),
                IncludeUnderContract = Flag("includeUnderContract"),
                City = Text("city"),
                ZipCode = Text("zipCode"),
            };
        }

        /// <summary>
        /// L1: with clusterResults, the box is cut into a 4x4 grid and every cell holding more
        /// than two matches becomes a cluster; the other matches are listed.
        /// </summary>
        static async Task<IResult> Markers(HttpRequest request)
        {
            var filters = await Json.ReadAsync<FiltersBody>(request).ConfigureAwait(false) ?? new FiltersBody();
            filters.ReadExtra();
            var state = CustomerApiServer.State;
            var baseUrl = ApiState.BaseUrl(request);
            var matches = state.Listings.Where(l => Matches(l, filters)).ToList();
            var clusters = new List<object>();
            var single = matches;
            var sw = filters.Boundary?.SouthWest;
            var ne = filters.Boundary?.NorthEast;
            if (filters.ClusterResults && sw?.LatValue != null && ne?.LatValue != null && sw.LngValue != null && ne.LngValue != null)
            {
                const int cells = 4;
                var latStep = (ne.LatValue.Value - sw.LatValue.Value) / cells;
                var lngStep = (ne.LngValue.Value - sw.LngValue.Value) / cells;
                var groups = matches.GroupBy(l => (
                    Math.Min(cells - 1, (int)((l.Seed.Latitude - sw.LatValue.Value) / latStep)),
                    Math.Min(cells - 1, (int)((l.Seed.Longitude - sw.LngValue.Value) / lngStep)))).ToList();
                single = groups.Where(g => g.Count() <= 2).SelectMany(g => g).ToList();
                clusters = groups.Where(g => g.Count() > 2).Select(g => (object)new
                {
                    totalDispositions = g.Count(),
                    coordinate = new { latitude = g.Average(l => l.Seed.Latitude), longitude = g.Average(l => l.Seed.Longitude) },
                }).ToList();
            }

            return Json.Ok(new { clusters, listings = single.Select(l => Summary(l, baseUrl)).ToArray() });
        }
    }
}
