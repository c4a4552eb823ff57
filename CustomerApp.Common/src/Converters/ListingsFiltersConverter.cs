/*
 * Maps saved search filters between response, ListingsFilters and SearchFilters shapes as
 * extension methods. ToListingFilters copies the numeric ranges, turns unset yes/no values into
 * false and derives one include flag per property type from a single property type string.
 * ToSearchFilters goes the other way, first calling SetPropertyTypes on the input and converting
 * price and bathroom values to int. Both return null for null input.
 */
using CustomerApp.Common.Models;
using CustomerApp.Common.Models.CustomerProfile;
using CustomerApp.Common.Extensions;
using System;

namespace CustomerApp.Common.Converters
{
    public static class ListingsFiltersConverter
    {
        #region public methods
        public static ListingsFilters ToListingFilters(this SavedSearchResponse savedSearchResponse)
        {
            // A response without a Filters object gives null rather than a filter set full of
            // defaults.
            if (savedSearchResponse.IsNull() || savedSearchResponse.Filters.IsNull())
            {
                return null;
            }

            // Read once and reused for all six property-type flags below.
            var propertyTypes = savedSearchResponse.Filters.GetPropertyTypes();

            // Nullable yes/no filters default to false, so MustHavePool null gives false and the
            // pool filter is off; City passes through HumanizeString while PropertyType and
            // HousePlan are copied unchanged.
            return new ListingsFilters
            {
                MinimumBathrooms = savedSearchResponse.Filters.MinimumBathrooms,
                MinimumBedrooms = savedSearchResponse.Filters.MinimumBedrooms,
                MinimumPrice = savedSearchResponse.Filters.MinimumPrice,
                MaximumPrice = savedSearchResponse.Filters.MaximumPrice,
                MinimumSquareFootage = savedSearchResponse.Filters.MinimumSquareFootage,
                MaximumSquareFootage = savedSearchResponse.Filters.MaximumSquareFootage,
                MinimumLotSize = savedSearchResponse.Filters.MinimumLotSize,
                MaximumLotSize = savedSearchResponse.Filters.MaximumLotSize,
                MinimumYearBuilt = savedSearchResponse.Filters.MinimumYearBuilt,
                MaximumYearBuilt = savedSearchResponse.Filters.MaximumYearBuilt,
                MustHavePool = savedSearchResponse.Filters.MustHavePool.GetValueOrDefault(false),
                IncludeForSale = savedSearchResponse.Filters.IncludeForSale.GetValueOrDefault(false),
                IncludeUnderContract = savedSearchResponse.Filters.IncludeUnderContract.GetValueOrDefault(false),
                LanvilioHomesOnly = savedSearchResponse.Filters.LanvilioHomesOnly.GetValueOrDefault(false),
                InstantAccessOnly = savedSearchResponse.Filters.InstantAccessOnly.GetValueOrDefault(false),
                City = savedSearchResponse.City.HumanizeString(),
                PropertyType = savedSearchResponse.Filters.PropertyType,
                IncludeSfdHomes = ShouldIncludePropertyType(propertyTypes, "Single Family"),
                IncludeMulitFamilyHomes = ShouldIncludePropertyType(propertyTypes, "Multi-Family"),
                IncludeTownhomes = ShouldIncludePropertyType(propertyTypes, "Townhouse"),
                IncludeCondos = ShouldIncludePropertyType(propertyTypes, "Condominium/Co-ops"),
                IncludeApartments = ShouldIncludePropertyType(propertyTypes, "Apartment"),
                IncludeManufacturedHomes = ShouldIncludePropertyType(propertyTypes, "Manufactured"),
                HousePlan = savedSearchResponse.Filters.HousePlan
            };
        }
        /// <summary>
        /// Builds a new SearchFilters from the input, after SetPropertyTypes has run on the input
        /// object itself.
        /// </summary>
        public static SearchFilters ToSearchFilters(this ListingsFilters listingsFilters)
        {
            if (listingsFilters.IsNull())
            {
                return null;
            }

            // Runs before the initializer reads PropertyType, so any value it sets there is the
            // one copied.
            listingsFilters.SetPropertyTypes();

            // Price and bathroom count go through Convert.ToInt32, which rounds fractional values
            // to the nearest integer with ties to even (2.5 becomes 2, 3.5 becomes 4) and throws
            // OverflowException outside the int range; null stays null. Other ranges and flags are
            // copied as they are.
            var searchFilters = new SearchFilters
            {
                HousePlan = listingsFilters.HousePlan,
                MustHavePool = listingsFilters.MustHavePool,
                PropertyType = listingsFilters.PropertyType,
                IncludeForSale = listingsFilters.IncludeForSale,
                IncludeUnderContract = listingsFilters.IncludeUnderContract,
                InstantAccessOnly = listingsFilters.InstantAccessOnly,
                LanvilioHomesOnly = listingsFilters.LanvilioHomesOnly,
                MaximumPrice = listingsFilters.MaximumPrice.HasValue ? Convert.ToInt32(listingsFilters.MaximumPrice) : (int?)null,
                MaximumLotSize = listingsFilters.MaximumLotSize,
                MaximumSquareFootage = listingsFilters.MaximumSquareFootage,
                MaximumYearBuilt = listingsFilters.MaximumYearBuilt,
                MinimumPrice = listingsFilters.MinimumPrice.HasValue ? Convert.ToInt32(listingsFilters.MinimumPrice) : (int?)null,
                MinimumLotSize = listingsFilters.MinimumLotSize,
                MinimumBathrooms = listingsFilters.MinimumBathrooms.HasValue ? Convert.ToInt32(listingsFilters.MinimumBathrooms) : (int?)null,
                MinimumBedrooms = listingsFilters.MinimumBedrooms,
                MinimumSquareFootage = listingsFilters.MinimumSquareFootage,
                MinimumYearBuilt = listingsFilters.MinimumYearBuilt,
            };

            return searchFilters;
        }
        #endregion

        #region private methods
        /// <summary>
        /// A null key string turns every flag on. Otherwise the match is an ordinal, case-sensitive
        /// substring test: for a string holding Townhouse and Apartment, IncludeTownhomes and
        /// IncludeApartments come out true and the other four false.
        /// </summary>
        private static bool ShouldIncludePropertyType(string propertyTypeKeys, string propertyTypeKey)
        {
            return propertyTypeKeys.IsNull() || propertyTypeKeys.Contains(propertyTypeKey);
        }
        #endregion
    }
}
