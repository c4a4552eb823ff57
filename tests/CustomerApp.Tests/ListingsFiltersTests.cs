/*
 * Tests the conversions between the filter screen's ListingsFilters, the SearchFilters stored with
 * a saved search, and the labels shown for a saved search. Property types travel as a comma-joined
 * code string: all types give null, no type gives a single space, and a subset joins the codes of
 * the types that are on. On the way back, codes found in the string set the include flags, and no
 * codes at all means every type is included.
 */
using CustomerApp.Common.Converters;
using CustomerApp.Common.Models;
using CustomerApp.Common.Models.CustomerProfile;
using Xunit;

namespace CustomerApp.Tests
{
    /// <summary>
    /// How the filter screen's choices become the search filters, and how a saved search comes
    /// back as filters and labels.
    /// </summary>
    public class ListingsFiltersTests
    {
        [Fact]
        public void SetPropertyTypes_AllTypes_SetsNoTypeFilter()
        {
            // New filters include every type, and that means no type filter at all.
            Assert.Null(new ListingsFilters().SetPropertyTypes());
        }

        [Fact]
        public void SetPropertyTypes_NoType_SetsASpace()
        {
            var filters = new ListingsFilters
            {
                IncludeSfdHomes = false, IncludeMulitFamilyHomes = false, IncludeCondos = false,
                IncludeTownhomes = false, IncludeManufacturedHomes = false, IncludeApartments = false
            };

            // A single space, not null, tells "no type" apart from "every type".
            Assert.Equal(" ", filters.SetPropertyTypes());
        }

        [Fact]
        public void SetPropertyTypes_SomeTypes_JoinsTheirCodes()
        {
            var filters = new ListingsFilters { IncludeSfdHomes = false, IncludeMulitFamilyHomes = false, IncludeManufacturedHomes = false, IncludeApartments = false };

            // Only the condo and townhome flags are left on; the result is their codes joined with
            // commas, with THH appearing twice.
            Assert.Equal("Condo,PGH,THH,MIX,LSH,TTH,THH,TH", filters.SetPropertyTypes());
        }

        [Fact]
        public void ToSearchFilters_StoresTheTypeCodesAndWholePrices()
        {
            var filters = new ListingsFilters { IncludeApartments = false, MinimumPrice = 250000.4, MinimumBathrooms = 2.0, MustHavePool = true };

            var searchFilters = filters.ToSearchFilters();

            // Every type except apartments; the codes keep their leading spaces, so this
            // comparison is exact.
            Assert.Equal("SF-D,SFD,GTH, MF, MPF,Condo,PGH,THH,MIX,LSH,TTH,THH,TH,MMH, MIX, MPF", searchFilters.PropertyType);
            // 250000.4 is stored as the whole number 250000.
            Assert.Equal(250000, searchFilters.MinimumPrice);
            // A maximum that was never set stays null instead of becoming zero.
            Assert.Null(searchFilters.MaximumPrice);
            Assert.Equal(2, searchFilters.MinimumBathrooms);
            Assert.True(searchFilters.MustHavePool);
        }

        [Fact]
        public void ToListingFilters_ReadsTypeFlagsFromTheCodesAndTitlesTheCity()
        {
            var saved = new SavedSearchResponse
            {
                City = "mesa",
                Filters = new SearchFilters { PropertyType = "SF-D,SFD,Condo,PGH,THH", MinimumBedrooms = 3 }
            };

            var filters = saved.ToListingFilters();

            // The lower-case city comes back title-cased, so mesa becomes Mesa.
            Assert.Equal("Mesa", filters.City);
            Assert.Equal(3, filters.MinimumBedrooms);
            Assert.True(filters.IncludeSfdHomes);
            Assert.True(filters.IncludeCondos);
            // With no apartment code in the string, IncludeApartments stays false.
            Assert.False(filters.IncludeApartments);
            Assert.False(filters.MustHavePool);
        }

        [Fact]
        public void ToListingFilters_NoTypeCodes_IncludesEveryType()
        {
            var filters = new SavedSearchResponse { City = "mesa", Filters = new SearchFilters() }.ToListingFilters();

            Assert.True(filters.IncludeSfdHomes && filters.IncludeMulitFamilyHomes && filters.IncludeCondos
                        && filters.IncludeTownhomes && filters.IncludeManufacturedHomes && filters.IncludeApartments);
        }

        [Fact]
        public void ToListingFilters_NoFilters_GivesNull()
        {
            // A saved search with no Filters gives null rather than default filters.
            Assert.Null(new SavedSearchResponse().ToListingFilters());
        }

        [Fact]
        public void GetFiltersForSavedSearch_LabelsEachSetFilterInOrder()
        {
            var filters = new SearchFilters
            {
                MinimumPrice = 250000,
                MinimumBedrooms = 3,
                PropertyType = "SF-D,SFD",
                IncludeForSale = true,
                IncludeUnderContract = true,
                MinimumLotSize = 10890,
                MustHavePool = true
            };

            // One label for each set filter, in a fixed order: 250000 with no maximum becomes
            // "$250k - Any", the two statuses share one label, and 10890 square feet (a quarter of
            // 43560) becomes "Quarter Acre".
            Assert.Equal(
                new[] { "$250k - Any", "3+ Beds", "Single Family", "For Sale, Under Contract", "Quarter Acre - Any lot.", "Swimming Pool" },
                filters.GetFiltersForSavedSearch());
        }
    }
}
