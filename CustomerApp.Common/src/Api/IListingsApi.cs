/*
 * Declares the listings service as a Refit interface. Refit builds the client at runtime: each
 * method's attribute gives a request path relative to the client's base address, and the JSON
 * reply is read into the return type.
 */
using System.Threading;
using System.Threading.Tasks;
using CustomerApp.Common.Models;
using CustomerApp.Common.Models.Listings;
using CustomerApp.Common.Models.Requests;
using Refit;

namespace CustomerApp.Common.Api
{
    /// <summary>
    /// Headers set on the interface are sent with every request below.
    /// </summary>
    [Headers("Content-Type: application/json", "User-Agent: opmobile")]
    public interface IListingsApi
    {
        /// <summary>
        /// This is the only call that takes a cancellation token, so it is the only one here a
        /// caller can abort.
        /// </summary>
        [Post("/markers")]
        Task<MarkersResponse> GetDispositionMarkers([Body] ListingsFilters filters, CancellationToken token);

        [Post("/")]
        Task<ListingsSearchResponse> GetListings([Body] ListingsSearchRequest filters);

        [Get("/{id}")]
        Task<Listing> GetListingById(string id);

        [Post("/getListingsByIds")]
        Task<ListingsSearchResponse> GetListingsByIds([Body] ListingsByIdsRequest request);

        /// <summary>
        /// Each filter argument becomes a query-string parameter named after it. The bool flags
        /// cannot be null, so they are always sent as true or false.
        /// </summary>
        [Get("/{id}/nearby")]
        Task<ListingsSearchResponse> GetNearbyListingsWithFiltersById(string id,
            [Query] double? minimumPrice,
            [Query] double? maximumPrice,
            [Query] int? minimumSquareFootage,
            [Query] int? maximumSquareFootage,
            [Query] int? minimumBedrooms,
            [Query] int? maximumBedrooms,
            [Query] double? minimumBathrooms,
            [Query] double? maximumBathrooms,
            [Query] int? minimumLotSize,
            [Query] int? maximumLotSize,
            [Query] int? minimumYearBuilt,
            [Query] int? maximumYearBuilt,
            [Query] bool instantAccessOnly,
            [Query] bool lanvilioHomesOnly,
            [Query] bool mustHavePool,
            [Query] bool includeForSale,
            [Query] bool includeComingSoon,
            [Query] bool includeUnderContract,
            [Query] string city,
            [Query] string zipCode);
    }
}
