/*
 * Three JSON-mapped shapes describe an offer request's property: its location, its physical
 * specification and a zip-code market summary. Each property binds to a camelCase key through
 * JsonProperty, and CityStateZip is the only computed member. Nullable numeric types keep absent
 * or null values as null instead of zero.
 */
using System;
using CustomerApp.Common.Extensions;
using Newtonsoft.Json;

namespace CustomerApp.Common.Models
{
    public class OfferRequestDetailsProperty
    {
        [JsonProperty("normalizedAddress")]
        public string NormalizedAddress { get; set; }

        [JsonProperty("streetAddress")]
        public string StreetAddress { get; set; }

        [JsonProperty("city")]
        public string City { get; set; }

        [JsonProperty("state")]
        public string State { get; set; }

        [JsonProperty("zipCode")]
        public string ZipCode { get; set; }

        /// <summary>
        /// Coordinates are nullable decimals, so a property without a location reads as null.
        /// </summary>
        [JsonProperty("latitude")]
        public decimal? Latitude { get; set; }

        [JsonProperty("longitude")]
        public decimal? Longitude { get; set; }

        [JsonProperty("apn")]
        public string APN { get; set; }

        [JsonProperty("timeZoneId")]
        public string TimeZoneId { get; set; }

        /// <summary>
        /// Example: City "Mesa", State "AZ" and ZipCode "85201" give "Mesa, AZ 85201". Null parts
        /// are joined as empty text, so the comma and space stay in place.
        /// </summary>
        public string CityStateZip => City + ", " + State + " " + ZipCode;
    }

    public class OfferRequestDetailsPropertySpec
    {
        /// <summary>
        /// Year, bedroom and bathroom counts are kept as the strings received, with no parsing.
        /// </summary>
        [JsonProperty("year")]
        public string Year { get; set; }

        [JsonProperty("squareFootage")]
        public int? SquareFootage { get; set; }

        [JsonProperty("bedrooms")]
        public string Bedrooms { get; set; }

        [JsonProperty("bathrooms")]
        public string Bathrooms { get; set; }

        [JsonProperty("backyardLandscaping")]
        public bool BackyardLandscaping { get; set; }

        /// <summary>
        /// The key frontYardLandscaping maps to a property spelled FrontyardLandscaping. The
        /// boolean fields default to false when their key is missing.
        /// </summary>
        [JsonProperty("frontYardLandscaping")]
        public bool FrontyardLandscaping { get; set; }

        [JsonProperty("inGroundPool")]
        public bool InGroundPool { get; set; }

        [JsonProperty("inGroundSpa")]
        public bool InGroundSpa { get; set; }

        [JsonProperty("parking")]
        public string Parking { get; set; }

        [JsonProperty("lotSize")]
        public int? LotSize { get; set; }

        [JsonProperty("housePlan")]
        public string HousePlan { get; set; }

        [JsonProperty("roof")]
        public string Roof { get; set; }

        [JsonProperty("construction")]
        public string Construction { get; set; }

        [JsonProperty("solarPanels")]
        public string SolarPanels { get; set; }

        /// <summary>
        /// HasWell is a string, not a bool, so its values pass through unchanged.
        /// </summary>
        [JsonProperty("hasWell")]
        public string HasWell { get; set; }

        [JsonProperty("wastewaterSystem")]
        public string WasteWaterSystem { get; set; }
    }

    /// <summary>
    /// Every statistic is nullable, so a summary without a figure leaves it null rather than 0.
    /// </summary>
    public class OfferRequestDetailsMarketSummary
    {
        [JsonProperty("zipCode")]
        public string ZipCode { get; set; }

        [JsonProperty("activeListings")]
        public int? ActiveListings { get; set; }

        [JsonProperty("listingsWithConcessions")]
        public int? ListingsWithConcessions { get; set; }

        [JsonProperty("averageDaysUntilUnderContract")]
        public double? AverageDaysUntilUnderContract { get; set; }

        [JsonProperty("averageDaysUnderContractUntilSold")]
        public double? AverageDaysUnderContractUntilSold { get; set; }

        [JsonProperty("averageDaysUntilSold")]
        public double? AverageDaysUntilSold { get; set; }

        [JsonProperty("percentChangeInValue")]
        public double? PercentChangeInValue { get; set; }

        [JsonProperty("listPriceSalePriceDifference")]
        public double? ListPriceSalePriceDifference { get; set; }

        [JsonProperty("listPriceIsOriginal")]
        public string ListPriceIsOriginal { get; set; }

        [JsonProperty("averageConcessionToBuyers")]
        public double? AverageConcessionToBuyers { get; set; }

        /// <summary>
        /// The property name is plural while its JSON key says Listing; the JsonProperty string
        /// alone decides the binding.
        /// </summary>
        [JsonProperty("percentListingCancelledAfterNotSellingOverSpecifiedDays")]
        public double? PercentListingsCancelledAfterNotSellingOverSpecifiedDays { get; set; }

        [JsonProperty("numberOfDaysPercentCancelledStat")]
        public string NumberOfDaysPercentCancelledStat { get; set; }

        [JsonProperty("modifiedDateTime")]
        public DateTime? ModifiedDateTime { get; set; }
    }
}
