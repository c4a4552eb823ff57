/*
 * Implements the listings calls by forwarding each one to the RestApi client inherited from
 * BaseApiService and awaiting it through RemoteRequestAsync. Every request therefore goes through
 * the same base wrapper that receives the connectivity and settings services. The methods add no
 * logic of their own: arguments pass through unchanged, and results come back as the wrapper
 * returns them.
 */
using System;
using System.Threading.Tasks;
using System.Net.Http;
using System.Threading;
using CustomerApp.Common.Api;
using CustomerApp.Common.Helpers;
using CustomerApp.Common.Interfaces;
using CustomerApp.Common.Models;
using CustomerApp.Common.Models.Listings;
using CustomerApp.Common.Models.Requests;
using Polly;
using Refit;

namespace CustomerApp.Services
{
	public class ListingsApiService : BaseApiService<IListingsApi>, IListingsApiService
    {
	    #region Constructors
	    
        public ListingsApiService(IConnectivity connectivity, ISettingsService settingsService, IListingsApi listingAppBlobApi) : base(connectivity, settingsService, listingAppBlobApi)
		{
			// CacheKey is assigned after the base constructor has finished, so code running inside
			// that base constructor cannot see this value.
			CacheKey = "ListingsApiService-CacheKey";
		}
        
		#endregion

		#region Implementaion
		
		public async Task<MarkersResponse> GetDispositionMarkers ([Body] ListingsFilters filters, CancellationToken token)
		{
			// Only this call forwards a CancellationToken. The RestApi method is invoked first,
			// and the task it returns is then handed to RemoteRequestAsync.
			return await RemoteRequestAsync(RestApi.GetDispositionMarkers(filters, token));
		}

		public async Task<Listing> GetListingById (string id)
		{
			return await RemoteRequestAsync(RestApi.GetListingById(id));
		}

        public async Task<ListingsSearchResponse> GetListings([Body] ListingsSearchRequest filters)
		{
			return await RemoteRequestAsync(RestApi.GetListings(filters));
		}
        
        public async Task<ListingsSearchResponse> GetListingsByIds([Body] ListingsByIdsRequest request)
		{
			return await RemoteRequestAsync(RestApi.GetListingsByIds(request));
		}
        
        /// <summary>
        /// The id and twenty filter values are passed positionally in the same order to the client.
        /// Adding or reordering a filter means changing this signature, the client call and the
        /// caller in ListingRepository together.
        /// </summary>
        public async Task<ListingsSearchResponse> GetNearbyListingsWithFiltersById (string id, [Query] double? minimumPrice,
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
            [Query] string zipCode)
		{
			// A swapped pair of same-typed arguments, such as the minimum and maximum values,
			// would still compile, so the order here must be kept matched to the client method by
			// hand.
			return await RemoteRequestAsync(RestApi.GetNearbyListingsWithFiltersById(id, minimumPrice,
                maximumPrice,
                minimumSquareFootage,
                maximumSquareFootage,
                minimumBedrooms,
                maximumBedrooms,
                minimumBathrooms,
                maximumBathrooms,
                minimumLotSize,
                maximumLotSize,
                minimumYearBuilt,
                maximumYearBuilt,
                instantAccessOnly,
                lanvilioHomesOnly,
                mustHavePool,
                includeForSale,
                includeComingSoon,
                includeUnderContract,
                city,
                zipCode));
		}
		
		#endregion
	}
}
