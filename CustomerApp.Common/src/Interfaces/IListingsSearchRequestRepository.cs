/*
 * Keeps the results of listing searches as observable collections that views can bind to, and
 * raises property change notifications. GetListings fills the map results, which ClearMapResults
 * empties, and GetHomeListings fills HomeListings around a location. Both take top and skip for
 * paging and return a bool. Address lookups and the nearby search run over listings already held.
 */
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using CustomerApp.Common.Models;
using CustomerApp.Common.Models.Enums;
using CustomerApp.Common.Models.Listings;
using MvvmHelpers;

namespace CustomerApp.Common.Interfaces
{
    public interface IListingsSearchRequestRepository : INotifyPropertyChanged
    {
        ObservableRangeCollection<ListingSummary> Listings { get; set; }

        ObservableRangeCollection<ListingSummary> HomeListings { get; set; }

        ListingsSearchResponse Response { get; set; }

        void ClearMapResults();

        /// <summary>
        /// The defaults ask for up to 500 results, sorted Recommended.
        /// </summary>
        Task<bool> GetListings(ListingsFilters filters, CancellationToken token, int top = 500,
            int skip = 0, SortBy sortBy = SortBy.Recommended);

        /// <summary>
        /// The defaults ask for up to 250 results, sorted NewestListings. For example, skip 250
        /// with top 250 asks for the second page.
        /// </summary>
        Task<bool> GetHomeListings(ListingsFilters filters, Coordinate location, CancellationToken token, int top = 250,
            int skip = 0, SortBy sortBy = SortBy.NewestListings);

        Task<ListingSummary> GetNearestListingSummary(ListingsFilters filters, CancellationToken token);

        ListingSummary GetListingByAddress(string address);

        ProximitySearchResult<ListingSummary> GetListingAndNearby(string address, int searchRadiusInMiles);

        int GetHomeListingsCount();
    }
}
