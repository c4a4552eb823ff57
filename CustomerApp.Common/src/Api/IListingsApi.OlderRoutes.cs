/*
 * Refit endpoints for map pins and listing search: filtered search, lookup by one or many IDs, and
 * nearby listings around a given listing. Filters travel either as JSON bodies or, for the nearby
 * lookup, as one query string built from every parameter.
 */
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using CustomerApp.Common.Models;
using Refit;
using CustomerApp.Common.Models.CustomerVerification;
using CustomerApp.Common.Models.InstantAccess;
using CustomerApp.Common.Models.Listings;
using CustomerApp.Common.Models.Requests;

namespace CustomerApp.Common.Api
{
    public interface IListingsApi
    {
        /// <summary>
        /// Refit recognizes the cancellation token by its type, so the parameter name does not
        /// matter.
        /// </summary>
        [Post("/Pins")]
        Task<MarkersResponse> GetDispositionMarkers([Body]ListingsFilters filters,
            CancellationToken token = default(CancellationToken));

        /// <summary>
        /// This method and the next two lookups take no CancellationToken, so a caller cannot
        /// cancel them once they are sent.
        /// </summary>
        [Post("/api/Listing/search")]
        Task<ListingsSearchResponse> GetListings([Body] ListingsSearchRequest filters);

        [Get("/api/Listing/{id}")]
        Task<Listing> GetListingById(string id);

        [Post("/api/Listing/get-listings-by-ids")]
        Task<ListingsSearchResponse> GetListingsByIds([Body] ListingsByIdsRequest request);

        /// <summary>
        /// Each placeholder binds to the parameter of the same name, and the path segment takes the
        /// listing id. Renaming a parameter without editing the template breaks the route. Nullable
        /// values let callers leave a range bound unset, while the boolean flags are always sent.
        /// </summary>
        [Get("/api/Listing/get-nearby-listings-with-filters/{id}?minimumPrice={minimumPrice}&maximumPrice={maximumPrice}&minimumSquareFootage={minimumSquareFootage}&maximumSquareFootage={maximumSquareFootage}&minimumBedrooms={minimumBedrooms}&maximumBedrooms={maximumBedrooms}&minimumBathrooms={minimumBathrooms}&maximumBathrooms={maximumBathrooms}&minimumLotSize={minimumLotSize}&maximumLotSize={maximumLotSize}&minimumYearBuilt={minimumYearBuilt}&maximumYearBuilt={maximumYearBuilt}&instantAccessOnly={instantAccessOnly}&lanvilioHomesOnly={lanvilioHomesOnly}&mustHavePool={mustHavePool}&includeForSale={includeForSale}&includeComingSoon={includeComingSoon}&includeUnderContract={includeUnderContract}&city={city}&zipCode={zipCode}")]
        Task<ListingsSearchResponse> GetNearbyListingsWithFiltersById(string id, double? minimumPrice, double? maximumPrice,
                                                             int? minimumSquareFootage, int? maximumSquareFootage,
                                                             int? minimumBedrooms, int? maximumBedrooms,
                                                             double? minimumBathrooms, double? maximumBathrooms,
                                                             int? minimumLotSize, int? maximumLotSize,
                                                             int? minimumYearBuilt, int? maximumYearBuilt,
                                                             bool instantAccessOnly, bool lanvilioHomesOnly,  
                                                             bool mustHavePool, bool includeForSale,  
                                                             bool includeComingSoon, bool includeUnderContract,
                                                             string city, string zipCode);
    }
}
