/*
 * Declares the listing calls the app makes: map markers for a filter set, one listing by id, a
 * search from a request, a batch by ids, and the listings near a given one under filters.
 */
using System.Threading;
using System.Threading.Tasks;
using CustomerApp.Common.Models;
using CustomerApp.Common.Models.Listings;
using CustomerApp.Common.Models.Requests;

namespace CustomerApp.Common.Interfaces
{
    /// <summary>
    /// The listings API behind the service's error handling: a failed call gives null.
    /// </summary>
    public interface IListingsApiService
    {
        /// <summary>
        /// Only this call takes a CancellationToken; the caller cannot cancel the others once
        /// started.
        /// </summary>
        Task<MarkersResponse> GetDispositionMarkers(ListingsFilters filters, CancellationToken token);

        Task<Listing> GetListingById(string id);

        Task<ListingsSearchResponse> GetListings(ListingsSearchRequest filters);

        Task<ListingsSearchResponse> GetListingsByIds(ListingsByIdsRequest request);

        /// <summary>
        /// Filters come as separate arguments: each range as a nullable minimum and maximum, the
        /// include and only switches as plain bools that are always given, then city and zip code.
        /// </summary>
        Task<ListingsSearchResponse> GetNearbyListingsWithFiltersById(string id, double? minimumPrice,
            double? maximumPrice,
            int? minimumSquareFootage,
            int? maximumSquareFootage,
            int? minimumBedrooms,
            int? maximumBedrooms,
            double? minimumBathrooms,
            double? maximumBathrooms,
            int? minimumLotSize,
            int? maximumLotSize,
            int? minimumYearBuilt,
            int? maximumYearBuilt,
            bool instantAccessOnly,
            bool lanvilioHomesOnly,
            bool mustHavePool,
            bool includeForSale,
            bool includeComingSoon,
            bool includeUnderContract,
            string city,
            string zipCode);
    }
}
