/*
 * Declares listing data access: asynchronous searches by filters, by a single id, by a set of ids
 * and near a given id, plus synchronous handling of viewed listings. Implementers must also raise
 * property-change notifications through INotifyPropertyChanged.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using CustomerApp.Common.Models;
using CustomerApp.Common.Models.Listings;
using CustomerApp.Common.Models.Requests;

namespace CustomerApp.Services
{
	public interface IListingRepository : INotifyPropertyChanged
    {
        Task<ListingsSearchResponse> GetListings(ListingsSearchRequest filters);
        Task<Result<Listing>> GetListingById(string id);
        Task<ListingsSearchResponse> GetListingsByIds(ListingsByIdsRequest request);
        Task<ListingsSearchResponse> GetNearByResultsWithFilters(string id, ListingsFilters filters);

        List<ViewedListing> GetViewedListings();
        void PopulateViewedListings();
        bool AddViewedListing(DispositionId dispositionId);
    }
}
