/*
 * Holds the optional criteria of a saved search and turns those that are set into short display
 * labels. GetFiltersForSavedSearch checks each criterion in a fixed order and adds one label per
 * set criterion. Private helpers format prices, join listing statuses and look up lot sizes in
 * _lotSizeMap. Property types are found by reverse lookup in _propertyTypeToColumnMap. Boolean
 * criteria count only when true, so null and false are treated the same.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using CustomerApp.Common.Extensions;

namespace CustomerApp.Common.Models.CustomerProfile
{
    public class SearchFilters
    {
        public string HousePlan { get; set; }
        public bool? IncludeForSale { get; set; }
        public bool? IncludeUnderContract { get; set; }
        public bool? InstantAccessOnly { get; set; }
        public int? MaximumLotSize { get; set; }
        public int? MaximumPrice { get; set; }
        public int? MaximumSquareFootage { get; set; }
        public int? MaximumYearBuilt { get; set; }
        public int? MinimumBathrooms { get; set; }
        public int? MinimumBedrooms { get; set; }
        public int? MinimumLotSize { get; set; }
        public int? MinimumPrice { get; set; }
        public int? MinimumSquareFootage { get; set; }
        public int? MinimumYearBuilt { get; set; }
        public bool? MustHavePool { get; set; }
        public bool? LanvilioHomesOnly { get; set; }
        public string PropertyType { get; set; }

        /// <summary>
        /// Keys are lot sizes in square feet; with ACRE = 43560, the acre entries are 10890, 21780,
        /// 43560, 87120 and 217800. Sizes not listed display as "Any".
        /// </summary>
        private readonly Dictionary<int?, string> _lotSizeMap = new Dictionary<int?, string>
        {
            {2000, "2000 Sqft"},
            {3000, "3000 Sqft"},
            {5000, "5000 Sqft"},
            {7500, "7500 Sqft"},
            {ACRE / 4, "Quarter Acre"},
            {ACRE / 2, "Half Acre"},
            {ACRE, "1 Acre"},
            {ACRE * 2, "2 Acres"},
            {ACRE * 5, "5 Acres"},
        };

        /// <summary>
        /// Maps a display name to the exact code string it is matched against. Spaces inside a
        /// value are part of the text that must appear in PropertyType.
        /// </summary>
        public readonly Dictionary<string, string> _propertyTypeToColumnMap = new Dictionary<string, string>
        {
            { "Single Family", "SF-D,SFD" },
            { "Multi-Family", "GTH, MF, MPF" },
            { "Apartment", "ASF" },
            { "Condominium/Co-ops", "Condo,PGH,THH" },
            { "Townhouse", "MIX,LSH,TTH,THH,TH" },
            { "Manufactured", "MMH, MIX, MPF" },
            { "Any", "Condo,ASF,GTH,LSH,PGH,THH,TTH,TH,SF-D,MF,SFD,LOT,MPF,MMH,FARM,MIX,OTH,UNK,Other" }
        };

        private const int ACRE = 43560;

        public string[] GetFiltersForSavedSearch()
        {
            var searchFiltersParams = new List<string>();

            // The price label appears when either bound is set, and a missing side reads "Any",
            // e.g. min null and max 500000 gives "Any - $500k".
            if ((MaximumPrice ?? MinimumPrice) != null)
                searchFiltersParams.Add($"{ConvertToMoney(MinimumPrice)} - {ConvertToMoney(MaximumPrice)}");

            if (MinimumBedrooms != null)
                searchFiltersParams.Add($"{MinimumBedrooms}+ Beds");

            if (MinimumBathrooms != null)
                searchFiltersParams.Add($"{MinimumBathrooms}+ Baths");

            // Example: MinimumYearBuilt 1990 with no maximum gives "Year Built 1990 - Any".
            if ((MinimumYearBuilt ?? MaximumYearBuilt) != null)
                searchFiltersParams.Add($"Year Built {(MinimumYearBuilt == null ? "Any" : MinimumYearBuilt.ToString())} - {(MaximumYearBuilt == null ? "Any" : MaximumYearBuilt.ToString())}");

            if ((MinimumSquareFootage ?? MaximumSquareFootage) != null)
                searchFiltersParams.Add($"{(MinimumSquareFootage == null ? "Any" : MinimumSquareFootage.ToString())} - {(MaximumSquareFootage == null ? "Any" : MaximumSquareFootage.ToString())} sqft.");

            if (LanvilioHomesOnly == true)
                searchFiltersParams.Add("Lanvilio Only");

            if (PropertyType.IsNotNullOrEmpty())
                searchFiltersParams.Add(GetPropertyTypes());

            // Any non-empty HousePlan adds the same label, whatever its content.
            if (HousePlan.IsNotNullOrEmpty())
                searchFiltersParams.Add("Single-story Only");

            // Statuses are joined with ", "; when neither flag is true the result is empty and no
            // label is added.
            var sstr = GetListingStatuses();

            if (sstr.IsNotNullOrEmpty())
                searchFiltersParams.Add(sstr);

            if ((MinimumLotSize ?? MaximumLotSize) != null)
            {
                // Example: min 10890 and max 50000 gives "Quarter Acre - Any lot." because 50000
                // is not a key.
                var mn = MinimumLotSize != null && _lotSizeMap.ContainsKey(MinimumLotSize) ? _lotSizeMap[MinimumLotSize] : "Any";
                var mx = MaximumLotSize != null && _lotSizeMap.ContainsKey(MaximumLotSize) ? _lotSizeMap[MaximumLotSize] : "Any";
                searchFiltersParams.Add($"{mn} - {mx} lot.");
            }

            if (MustHavePool == true)
                searchFiltersParams.Add("Swimming Pool");

            return searchFiltersParams.ToArray();
        }

        /// <summary>
        /// Shortens by dropping digits rather than rounding: 250000 becomes "$250k", 1500000
        /// becomes "$1m" and 500 stays "$500"; null returns "Any" without a dollar sign.
        /// </summary>
        private string ConvertToMoney(int? i)
        {
            if (i == null)
                return "Any";

            string s = i.ToString();

            if (s.Length > 3 && s.Length <= 6)
                s = $"{s.Substring(0, s.Length - 3)}k";
            else if (s.Length > 6)
                s = $"{s.Substring(0, s.Length - 6)}m";

            return $"${FilterNumberWithCommas(s)}";
        }

        private string FilterNumberWithCommas(string s)
        {
            // Null or empty input reads as "Any".
            if (string.IsNullOrEmpty(s))
                return "Any";

            return Regex.Replace(s, @"\B(?=(\d{3})+(?!\d))/g", ",");
        }

        private string GetListingStatuses()
        {
            var statusStrings = new List<string>();

            if (IncludeForSale == true)
                statusStrings.Add("For Sale");

            if (IncludeUnderContract == true)
                statusStrings.Add("Under Contract");

            return string.Join(", ", statusStrings);
        }

        /// <summary>
        /// Returns null for an empty PropertyType; otherwise it returns the name of every entry
        /// whose code string appears within PropertyType, joined with ", ".
        /// </summary>
        internal string GetPropertyTypes()
        {
            var findPropType = new List<string>();

            if (string.IsNullOrEmpty(PropertyType))
                return null;

            foreach (var type in _propertyTypeToColumnMap)
            {
                // This is a substring test, so "Condo,PGH,THH" yields "Condominium/Co-ops", and a
                // value containing several code strings yields several names.
                if (PropertyType.Contains(type.Value))
                    findPropType.Add(type.Key);
            }

            return string.Join(", ", findPropType);
        }
    }
}
