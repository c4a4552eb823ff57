/*
 * Models a full listing read by Newtonsoft.Json from camelCase fields and adds display strings
 * derived from them. Nullable numbers and booleans are read through Convert, which maps null to 0
 * or false, so most formatted members still produce text when a field is absent. Other nullable
 * values placed straight into interpolated strings print as empty text instead. Computed members
 * have only getters, so JSON input never sets them. Unless marked JsonIgnore, they are still
 * written when the object is serialized.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using CustomerApp.Common.Extensions;
using CustomerApp.Common.Helpers;
using CustomerApp.Common.Models.Enums;

namespace CustomerApp.Common.Models.Listings
{
    public class Listing
    {
        /// <summary>
        /// Mirrors StreetAddress. Having no setter, it cannot receive a value from JSON.
        /// </summary>
        public string Address => StreetAddress;

        [JsonProperty("actualCloseDateTime")]
        public DateTime? ActualCloseDateTime { get; set; }
        [JsonProperty("addressSlug")]
        public string AddressSlug { get; set; }
        [JsonProperty("apn")]
        public string APN { get; set; }
        [JsonProperty("bathrooms")]
        public double? Bathrooms { get; set; }
        /// <summary>
        /// A null Bathrooms prints as "0". Otherwise the value goes through ToHumanReadableFormat
        /// and is printed with the invariant culture, so the decimal separator does not follow the
        /// device locale. A null Bedrooms or SquareFootage becomes empty text, e.g. " bed 0 bath
        /// sqft".
        /// </summary>
        public string BedBathSqFeet => $"{Bedrooms} bed {(Bathrooms == null ? "0" : Bathrooms.Value.ToHumanReadableFormat().ToString(CultureInfo.InvariantCulture))} bath {SquareFootage} {SquareFootShortHand}";
        [JsonProperty("bedrooms")]
        public int? Bedrooms { get; set; }
        [JsonProperty("brokerName")]
        public string BrokerName { get; set; }
        [JsonProperty("city")]
        public string City { get; set; }
        /// <summary>
        /// Null parts print as empty text but the separators remain, e.g. City "Austin", State null
        /// and ZipCode "78701" give "Austin,  78701".
        /// </summary>
        public string CityStateZip => City + ", " + State + " " + ZipCode;
        [JsonProperty("construction")]
        public string Construction { get; set; }
        [JsonProperty("coordinate")]
        public Coordinate Coordinate { get; set; }
        [JsonProperty("county")]
        public string County { get; set; }
        [JsonProperty("currentListPrice")]
        public decimal? CurrentListPrice { get; set; }
        /// <summary>
        /// A null price becomes 0 through Convert. The amount is rounded to two places with halves
        /// away from zero, e.g. 250000.125 gives "250000.13", and printed in the current culture.
        /// </summary>
        public string CurrentListPriceFormatted => $"{decimal.Round(Convert.ToDecimal(CurrentListPrice), 2, MidpointRounding.AwayFromZero)}";
        /// <summary>
        /// Uses the first image when Images has at least one entry and that entry is not null;
        /// otherwise it falls back to a fixed placeholder image address.
        /// </summary>
        public string DefaultImage => Images?.FirstOrDefault() ?? "https://via.placeholder.com/500x600.png";

        [JsonProperty("defaultImageId")]
        public int? DefaultImageId { get; set; }
        
        [JsonProperty("description")]
        public string Description { get; set; }

        /// <summary>
        /// Null when there is no price, because the null-conditional skips GetFormattedPrice.
        /// </summary>
        public string DisplayPrice => CurrentListPrice?.GetFormattedPrice();

        /// <summary>
        /// Price per square foot, rounded to a whole number with halves away from zero. A missing
        /// or zero price or footage yields 0 instead of dividing by zero. For example, 450000 over
        /// 1800 gives "$250 sqft".
        /// </summary>
        public string DollarSquareFootFormatted =>
             $"${(Convert.ToDecimal(CurrentListPrice) == 0 || Convert.ToInt32(SquareFootage) == 0 ? (decimal)0 : decimal.Round(Convert.ToDecimal(CurrentListPrice) / (decimal)Convert.ToInt32(SquareFootage), 0, MidpointRounding.AwayFromZero))} {SquareFootShortHand}";
        public string FormattedBathrooms =>
            $"{(Bathrooms == null ? "0" : Bathrooms.Value.ToHumanReadableFormat().ToString(CultureInfo.InvariantCulture))} baths";

        public string FormattedBaths => $"{(Bathrooms == null ? "0" : Bathrooms.Value.ToHumanReadableFormat().ToString(CultureInfo.InvariantCulture))}";
        /// <summary>
        /// A null Bedrooms yields " beds" with no number.
        /// </summary>
        public string FormattedBedrooms => Bedrooms + " beds";
        /// <summary>
        /// C0 formats as currency with no decimals in the current culture; a null price gives an
        /// empty string.
        /// </summary>
        public string FormattedListPrice => $"{CurrentListPrice:C0}";
        public string FormattedSqFootage => SquareFootage + " " + SquareFootShortHand;

        [JsonProperty("hasHOA")]
        public bool? HasHOA { get; set; }

        /// <summary>
        /// When HasHOA is true, prints the payment rounded to cents and then the frequency, e.g.
        /// 125.555 and "monthly" give "$125.56 monthly". A null or false HasHOA gives "None".
        /// </summary>
        public string HOADetails => Convert.ToBoolean(HasHOA) ? "$" + decimal.Round(Convert.ToDecimal(HOAPayment), 2, MidpointRounding.AwayFromZero) + " " + HOAPaymentFrequency : "None";

        [JsonProperty("hoaPayment")]
        public decimal? HOAPayment { get; set; }
        [JsonProperty("hoaPaymentFrequency")]
        public string HOAPaymentFrequency { get; set; }
        [JsonProperty("housePlan")]
        public string HousePlan { get; set; }
        [JsonProperty("id")]
        public string Id { get; set; }
        [JsonProperty("images")]
        public IEnumerable<string> Images { get; set; }
        [JsonProperty("inGatedCommunity")]
        public bool InGatedCommunity { get; set; }
        [JsonProperty("inGroundPool")]
        public bool? InGroundPool { get; set; }
        /// <summary>
        /// A null or false InGroundPool gives "No".
        /// </summary>
        public string InGroundPoolFormatted => Convert.ToBoolean(InGroundPool) ? "Yes" : "No";
        [JsonProperty("inGroundSpa")]
        public bool? InGroundSpa { get; set; }
        [JsonProperty("isComingSoon")]
        public bool IsComingSoon { get; set; }
        [JsonProperty("isConcierge")]
        public bool IsConcierge { get; set; }
        /// <summary>
        /// InGatedCommunity is a non-nullable bool, so this returns its value unchanged.
        /// </summary>
        public bool IsInGatedCommunity => Convert.ToBoolean(InGatedCommunity);

        [JsonProperty("isInstantAccess")]
        public bool IsInstantAccess { get; set; }
        [JsonProperty("isUnderContract")]
        public bool IsUnderContract { get; set; }
        [JsonProperty("listingAgentName")]
        public string ListingAgentName { get; set; }
        [JsonProperty("listingDate")]
        public DateTime? ListingDate { get; set; }
        [JsonProperty("lotSize")]
        public int? LotSize { get; set; }
        public string LotSizeFormatted => $"{LotSize} {SquareFootShortHand}";
        [JsonProperty("market")]
        public string Market { get; set; }
        [JsonProperty("mlsDisclaimer")]
        public string MLSDisclaimer { get; set; }
        [JsonProperty("mlsLastUpdated")]
        public DateTime? MLSLastUpdated { get; set; }
        [JsonProperty("mlsListingId")]
        public string MLSListingId { get; set; }
        [JsonProperty("mlsLogo")]
        public string MLSLogo { get; set; }
        [JsonProperty("mlsSource")]
        public string MLSSource { get; set; }
        [JsonProperty("model3D")]
        public string Model3D { get; set; }
        [JsonProperty("nextOpenHomeTime")]
        public OpenHomeTime NextOpenHomeTime { get; set; }
        [JsonProperty("openHomes")]
        public IEnumerable<OpenHome> OpenHomes { get; set; }
        /// <summary>
        /// Returns null when there is no next open home, or when either time is DateTime.MinValue,
        /// the default a DateTime keeps when JSON gives it no value. Otherwise both times are
        /// converted to local time and formatted in the style "Open House: 6/14, 1:00pm-3:00pm",
        /// with the AM/PM designator lowercased. ToLocalTime treats a time of unspecified kind as
        /// UTC.
        /// </summary>
        public string OpenHouseFormatted
        {
            get
            {
                if (NextOpenHomeTime != null)
                {
                    if (NextOpenHomeTime.StartDateTime == DateTime.MinValue ||
                        NextOpenHomeTime.EndDateTime == DateTime.MinValue)
                        return null;

                    return $"Open House: {NextOpenHomeTime.StartDateTime.ToLocalTime():M/d}, {NextOpenHomeTime.StartDateTime.ToLocalTime().ToString("h:mmtt").ToLower()}-{NextOpenHomeTime.EndDateTime.ToLocalTime().ToString("h:mmtt").ToLower()}";
                }

                return null;
            }
        }
        [JsonProperty("parking")]
        public string Parking { get; set; }
        [JsonProperty("propertyType")]
        public string PropertyType { get; set; }
        /// <summary>
        /// Parses the raw text as a PropertyType enum name, case-sensitively. On success it returns
        /// ToNameFromDisplay of that value; null or unparsed text is returned as it is. A numeric
        /// string also parses, even to a number with no named member.
        /// </summary>
        public string PropertyTypeFormatted
        {
            get
            {
                var isValidType = Enum.TryParse<Models.Enums.PropertyType>(PropertyType, out var value);

                if (isValidType)
                    return value.ToNameFromDisplay();

                return PropertyType;
            }
        }
        /// <summary>
        /// Rating, Tags and HomeRating are marked JsonIgnore, so JSON never fills them and
        /// serialization leaves them out.
        /// </summary>
        [JsonIgnore]
        public int? Rating { get; set; }
        [JsonProperty("roof")]
        public string Roof { get; set; }
        [JsonProperty("solar")]
        public bool? Solar { get; set; }
        /// <summary>
        /// A null or false Solar gives "No".
        /// </summary>
        public string SolarDetails => Convert.ToBoolean(Solar) ? "Yes" : "No";
        [JsonProperty("source")]
        public string Source { get; set; }
        [JsonProperty("squareFootage")]
        public int? SquareFootage { get; set; }
        public string SquareFootageFormatted => SquareFootage + " " + SquareFootShortHand;

        /// <summary>
        /// Unit suffix shared by every footage-related string in this class, LotSizeFormatted
        /// included.
        /// </summary>
        public string SquareFootShortHand => "sqft";

        [JsonProperty("state")]
        public string State { get; set; }
        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("streetAddress")]
        public string StreetAddress { get; set; }
       
        [JsonIgnore]
        public IEnumerable <string> Tags { get; set; }
        [JsonProperty("tour3D")]
        public string Tour3D { get; set; }
        [JsonProperty("year")]
        public int? Year { get; set; }
        [JsonProperty("zipCode")]
        public string ZipCode { get; set; }

        [JsonIgnore]
        public IEnumerable<SavedHomeRating> HomeRating { get; set; }

        /// <summary>
        /// Unlike the other computed strings, JsonIgnore keeps this one out of serialized output.
        /// </summary>
        [JsonIgnore]
        public string FormattedStatus => Status.HumanizeString();

        [JsonProperty("uTourHomesGuid")]
        public Guid? UTourHomesGuid { get; set; }

    }
}
