// Stand-in backend: the shapes of the seed data files (Seeds/*.json, embedded in the assembly) and
// their loading.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace CustomerApi
{
    internal sealed class ListingSeed
    {
        public string Id { get; set; }
        public int Source { get; set; }
        public string Status { get; set; }
        public string PropertyType { get; set; }
        public string StreetAddress { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string ZipCode { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public decimal Price { get; set; }
        public int Bedrooms { get; set; }
        public double Bathrooms { get; set; }
        public int SquareFootage { get; set; }
        public int? LotSize { get; set; }
        public int Year { get; set; }
        public string HousePlan { get; set; }
        public bool Pool { get; set; }
        public bool Spa { get; set; }
        public bool Gated { get; set; }
        public bool InstantAccess { get; set; }
        public decimal? HoaPayment { get; set; }
        public int DaysOnMarket { get; set; }
        public int? OpenHouseInDays { get; set; }
        public int Photos { get; set; }
        public string Parking { get; set; }
        public string Roof { get; set; }
        public string Construction { get; set; }
        public bool Solar { get; set; }
    }

    internal sealed class LatLng
    {
        public double Lat { get; set; }
        public double Lng { get; set; }
    }

    internal sealed class ZipSeed
    {
        public string Zip { get; set; }
        public double Lat { get; set; }
        public double Lng { get; set; }
    }

    internal sealed class CitySeed
    {
        public string Name { get; set; }
        public string State { get; set; }
        public string StateName { get; set; }
        public string Market { get; set; }
        public string County { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public LatLng SouthWest { get; set; }
        public LatLng NorthEast { get; set; }
        public List<ZipSeed> Zips { get; set; }
    }

    internal sealed class MarketSeed
    {
        public string Name { get; set; }
        public string Title { get; set; }
        public string Slug { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public double UtcOffsetHours { get; set; }
        public List<MarketEntrySeed> Markets { get; set; }
    }

    internal sealed class MarketEntrySeed
    {
        public string Name { get; set; }
        public string Title { get; set; }
        public bool Enabled { get; set; }
    }

    internal sealed class SettingsSeed
    {
        public JsonObject Settings { get; set; }
        public List<string> DefaultTags { get; set; }
        public Dictionary<string, string> SourceNames { get; set; }
    }

    internal sealed class UserSeed
    {
        public string Id { get; set; }
        public string Email { get; set; }
        public string Password { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string PhoneNumber { get; set; }
        public bool EmailConfirmed { get; set; }
        public bool PhoneNumberConfirmed { get; set; }
        public bool Agent { get; set; }
        public string AgentId { get; set; }
        public bool DriversLicenseConfirmed { get; set; }
        public List<OfferRequestSeed> OfferRequests { get; set; }
    }

    internal sealed class OfferRequestSeed
    {
        public string Key { get; set; }
        public string Status { get; set; }
        public string CurrentStep { get; set; }
        public string FriendlyStatus { get; set; }
        public bool Expired { get; set; }
        public bool IsLost { get; set; }
        public bool Accepted { get; set; }
        public bool InProgress { get; set; }
        public string Price { get; set; }
        public int ExpiresInDays { get; set; }
        public int CreatedDaysAgo { get; set; }
        public string Market { get; set; }
        public JsonObject Property { get; set; }
        public JsonObject PropertySpec { get; set; }
        public List<string> Images { get; set; }
        public JsonObject HomeOwnerConsultant { get; set; }
        public JsonObject HomeMarketingConsultant { get; set; }
    }

    /// <summary>
    /// The seed files, read once from the assembly's embedded resources.
    /// </summary>
    internal sealed class SeedData
    {
        public List<ListingSeed> Listings { get; private set; }
        public List<CitySeed> Cities { get; private set; }
        public List<MarketSeed> Markets { get; private set; }
        public SettingsSeed Settings { get; private set; }
        public List<UserSeed> Users { get; private set; }

        public static SeedData Load() => new SeedData
        {
            Listings = Read<List<ListingSeed>>("listings.json"),
            Cities = Read<List<CitySeed>>("places.json"),
            Markets = Read<List<MarketSeed>>("markets.json"),
            Settings = Read<SettingsSeed>("settings.json"),
            Users = Read<List<UserSeed>>("users.json"),
        };

        static T Read<T>(string fileName)
        {
            var name = "CustomerApi.Seeds." + fileName;
            using var stream = typeof(SeedData).Assembly.GetManifestResourceStream(name)
                ?? throw new FileNotFoundException("Missing seed resource", name);
            return JsonSerializer.Deserialize<T>(stream, Json.Options);
        }
    }
}
