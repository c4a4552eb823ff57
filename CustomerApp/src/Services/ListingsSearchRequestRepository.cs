/*
 * Holds the app's listing search state: Listings for map results, HomeListings for a separate home
 * search, the last map response and a home total, each raising PropertyChanged when replaced.
 * Searches build a ListingsSearchRequest from the given filters, call IListingsApi.GetListings and
 * swap the results into the collections. This class guards Listings with _synclock wherever it
 * reads or rewrites it, and any FiltersChanged event clears the map results. Address and proximity
 * lookups work only on listings already loaded into Listings, while the nearest-listing query goes
 * back to the API sorted by distance from the device position.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using CustomerApp.Common.Api;
using CustomerApp.Common.Extensions;
using CustomerApp.Common.Interfaces;
using CustomerApp.Common.Models;
using CustomerApp.Common.Models.Enums;
using CustomerApp.Common.Models.Listings;
using CustomerApp.Common.Models.Requests;
using CustomerApp.Helpers;
using Microsoft.AppCenter.Crashes;
using MvvmHelpers;
using Xamarin.Forms.GoogleMaps;
using ILogger = Concrete.Mobile.Logging.Abstractions.ILogger;
using IGeolocationService = Concrete.Mobile.Geolocation.Abstractions.IGeolocationService;

namespace CustomerApp.Services
{
    public class ListingsSearchRequestRepository : IListingsSearchRequestRepository
    {
         private readonly IListingsApi _Api;
         private readonly IFilterRepository _FilterRepository;
         
         private readonly ILogger _Logger;
         private readonly IGeolocationService _GeolocationService;

         /// <summary>
         /// Created lazily by the property getters, so readers never see null. ClearMapResults uses
         /// this field directly and so does not create an empty collection.
         /// </summary>
         private ObservableRangeCollection<ListingSummary> _Listings;
         private ObservableRangeCollection<ListingSummary> _HomeListings;
         /// <summary>
         /// Threshold for the distance computed in GetNearestListingSummary; a nearest listing at
         /// or beyond it is discarded.
         /// </summary>
         private const int CloseToHomeRadiusKilometer = 1;
         /// <summary>
         /// Guards the contents of Listings only; HomeListings is updated without it.
         /// </summary>
         private readonly object _synclock = new object();
             
         public event PropertyChangedEventHandler PropertyChanged;

         public ListingsSearchRequestRepository(IListingsApi api, ILogger logger,
             IFilterRepository filterRepository, IGeolocationService geolocationService)
         {
             _Api = api ?? throw new ArgumentNullException(nameof(api));
             _Logger = logger ?? throw new ArgumentNullException(nameof(logger));
             _FilterRepository = filterRepository ?? throw new ArgumentNullException(nameof(filterRepository));
             _GeolocationService = geolocationService ?? throw new ArgumentNullException(nameof(geolocationService));

             // Every filter change clears the map results for the lifetime of this instance.
             _FilterRepository.FiltersChanged += FiltersRepo_FiltersChanged;
         }

         /// <inheritdoc />
        public ObservableRangeCollection<ListingSummary> Listings {
            get => _Listings ?? ( _Listings = new ObservableRangeCollection<ListingSummary>() );
            set
            {
                // Comparing through the getter first replaces a null field with an empty
                // collection. Assigning the same instance again raises no PropertyChanged.
                if (Equals(Listings, value))
                {
                    return;
                }

                _Listings = value;
                RaisePropertyChanged();
            }
        }

        /// <inheritdoc />
        public ObservableRangeCollection<ListingSummary> HomeListings {
            get => _HomeListings ?? ( _HomeListings = new ObservableRangeCollection<ListingSummary>() );
            set
            {
                if (Equals(HomeListings, value))
                {
                    return;
                }

                _HomeListings = value;
                RaisePropertyChanged();
            }
        }

        private int _homeListingsCountValue;
        /// <summary>
        /// Internal notification
        /// </summary>
        private int _homeListingsCount { 
            get => _homeListingsCountValue;
            set {
                if ( _homeListingsCountValue == value )
                    return;

                _homeListingsCountValue = value;
                RaisePropertyChanged();
            }
        }

        /// <inheritdoc />
        public ListingsSearchResponse Response { 
            get => _response;
            set
            {
                // The static Equals treats two nulls as equal, so clearing an already empty
                // response raises nothing.
                if (Equals(Response, value))
                {
                    return;
                }
                
                _response = value;
                RaisePropertyChanged();
            } 
        }
        
        private ListingsSearchResponse _response;

        /// <inheritdoc />
        public void ClearMapResults()
        {
            // Clearing Response raises PropertyChanged when it held a value. The collection is
            // emptied under the lock, so GetListings and the address lookups here never run
            // against it mid-clear.
            Response = null;

            lock (_synclock)
            {
                _Listings?.Clear();
            }
        }

        /// <inheritdoc />
        public int GetHomeListingsCount()
        {
            return _homeListingsCount;
        }

        #region API

        /// <summary>
        /// Retrieve a list of listings based on the criteria set
        /// </summary>
        /// <param name="filters"></param>
        /// <param name="token"></param>
        /// <param name="top">how many max to return</param>
        /// <param name="skip">how many to skip</param>
        /// <param name="sortBy"></param>
        /// <returns>Task<bool></returns>
        public async Task<bool> GetListings(ListingsFilters filters, CancellationToken token, int top = 500, int skip = 0, SortBy sortBy = SortBy.Default)
        {
            try
            {
                if (filters == null)
                    return false;

                // The request carries no coordinate, so whatever sortBy is chosen, the server gets
                // no user position with it.
                var request = new ListingsSearchRequest();
                request.Filters = filters;
                request.Skip =  skip;;
                request.Top =  top;
                request.SortByCriteria = new ListingsSearchSortByCriteria(){ SortBy = sortBy, Coordinate = null};

                var results = await _Api.GetListings(request);
                // A null response leaves Listings and Response untouched and reports false.
                if (results == null)
                    return false;

                lock (_synclock)
                {
                    // Contents are swapped in place rather than a new collection assigned, so
                    // anything bound to the existing Listings instance stays attached and the
                    // Listings property raises no change.
                    Listings.ReplaceRange(results.Dispositions);
                }

                // Response is set after the collection is filled, so its PropertyChanged fires
                // once the listings are already in place.
                Response = results;

                return true;

            }
            catch ( Exception e )
            {
                _Logger.Error("Failed to get Map results", e);
                // Every exception, including a failed or cancelled request, maps to false.
                return false;

            }
        }

        /// <summary>
        /// Retrieve listings near the passed location
        /// </summary>
        /// <param name="filters">filters</param>
        /// <param name="location">Must have the location to use this method</param>
        /// <param name="token">cancellation token</param>
        /// <param name="top">how many max to return</param>
        /// <param name="skip">how many to skip</param>
        /// <param name="sortBy"></param>
        /// <returns></returns>
        public async Task<bool> GetHomeListings( ListingsFilters filters, 
                                                    Coordinate location, 
                                                    CancellationToken token,
                                                    int top = 250, 
                                                    int skip = 0, 
                                                    SortBy sortBy = SortBy.Newest)
        {
            try
            {
                var request = new ListingsSearchRequest();
                if (filters == null)
                    return false;

                request.Filters = filters;
                request.Skip = skip;
                request.Top = top;
                // The location is sent only when sorting by distance; with the default Newest
                // order it is ignored.
                request.SortByCriteria = new ListingsSearchSortByCriteria(){ SortBy = sortBy, Coordinate = sortBy == SortBy.Distance ? location:null };

                var results = await _Api.GetListings(request);
                if (results == null)
                    return false;

                HomeListings.ReplaceRange(results.Dispositions);
                // The count comes from results.TotalDispositions, not from the number of items
                // placed in HomeListings, so with top at 250 the two values can differ.
                _homeListingsCount = results.TotalDispositions;

                return true;

            }
            catch ( Exception e )
            {
                _Logger.Error("GetHomeListings: failed to get home listings", e);
                // Unlike GetListings, the exception is rethrown after logging, so callers must
                // handle failures themselves.
                throw;

            }
        }

        #endregion

        #region Utilities

        protected void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            // Copied to a local so that a handler removed between the null check and the call
            // cannot cause a NullReferenceException.
            var changed = PropertyChanged;
            changed?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Only the map results are cleared; HomeListings and the home count keep their values.
        /// </summary>
        private void FiltersRepo_FiltersChanged(object sender, ListingsFilters filters)
        {
            //We don't want to redraw map listing points
            ClearMapResults();
        }

        #endregion

        /// <summary>
        /// Retrieves the nearest listing to the user. Only returns one listing summary
        /// </summary>
        /// <param name="filters">filters - optional</param>
        /// <param name="token">cancellation token</param>
        /// <returns>Task<ListingSummary> one listing summary</returns>
        public async Task<ListingSummary> GetNearestListingSummary(ListingsFilters filters, CancellationToken token)
        {
            // Returns null without any request when no home listings are loaded or the device
            // position is unavailable.
            if ( HomeListings.IsNullOrEmpty() )
                return null;

            if ( !_GeolocationService.IsLocationAvailable() || _GeolocationService.CurrentPosition == null )
                return null;

            try
            {
                var request = new ListingsSearchRequest();
                if (filters == null)
                    return null;

                request.Filters = filters;
                request.Skip = 0;
                // Asks for a single result sorted by distance from the current position, so the
                // first disposition is the server's nearest match.
                request.Top = 1;
                request.SortByCriteria = new ListingsSearchSortByCriteria(){ SortBy = SortBy.Distance, Coordinate = new Coordinate(_GeolocationService.CurrentPosition.Latitude,_GeolocationService.CurrentPosition.Longitude) };

                var results = await _Api.GetListings(request);
                
                // A null response throws here and is caught below, giving null like the other
                // failure paths.
                if ( results.Dispositions.IsNullOrEmpty() )
                    return null;
                
                // Only get the item with the distance less than 1km
                var nearestItem = results.Dispositions.First();

                // A nearest listing with no Coordinate also throws here and ends in the catch,
                // returning null.
                var distance = _GeolocationService.CurrentPosition.ToGoogleMapsPosition().DistanceTo(
                    new Position(nearestItem.Coordinate.Latitude, nearestItem.Coordinate.Longitude), 
                    useMiles:false); // Return in meters or km
                
                // The comparison is strict: a distance of 0.4 returns the listing, while 1 or 1.5
                // returns null.
                return distance < CloseToHomeRadiusKilometer ? results.Dispositions.First() : null;
            }
            catch ( Exception e )
            {
                _Logger.Error("GetNearestListingSummary: failed to get closest listingSummary", e);
                return null;
            }
        }

        public ListingSummary GetListingByAddress(string address)
        {
            ListingSummary listing = null;
            
            // Null, empty or whitespace addresses return null without taking the lock.
            if(string.IsNullOrWhiteSpace(address))
                return listing;
            
            //Get the transaction from our listings collection based on address match
            lock (_synclock)
            {
                // The match is ordinal and case-insensitive. Listings with blank addresses are
                // skipped, and the first match wins when several share an address.
                listing = Listings.FirstOrDefault(ls =>
                                                      !string.IsNullOrWhiteSpace(ls.Address) &&
                                                      ls.Address.Equals(address, StringComparison.OrdinalIgnoreCase));

            }
            return listing;
        }

        public ProximitySearchResult<ListingSummary> GetListingAndNearby(string address, int searchRadiusInMiles)
        {
            var listing = GetListingByAddress(address);

            // Both an unknown address and a matched listing with no Coordinate give an empty
            // result.
            if (listing?.Coordinate is null)
            {
                return ProximitySearchResult<ListingSummary>.Empty();
            }

            List<ListingSummary> clone;

            lock (_synclock)
            {
                // The copy is taken under the lock, so distances are computed on a snapshot
                // without holding the lock and are unaffected by a concurrent refill or clear.
                clone = Listings.ToList();
            }

            //get all listings within XX miles of the selected listing
            var proximityListings = new List<ProximityItem<ListingSummary>>();
            // The selected listing's coordinate was checked above. Here the other items are checked
            // for null.
            var listingPosition = listing.Coordinate.ToMapPosition();
                
            foreach (var item in clone )
            {
                if (item.Coordinate is null)
                {
                    continue;
                }
                
                var itemPosition = item.Coordinate.ToMapPosition();
                var distanceFromListing = listingPosition.DistanceTo(itemPosition);
                // The radius is inclusive and the selected listing itself is excluded. For
                // example, with a radius of 2 and other listings at 0.5, 2.0 and 2.4, the first
                // two are kept.
                if (distanceFromListing <= searchRadiusInMiles && item != listing)
                {
                        proximityListings.Add(new ProximityItem<ListingSummary>()
                        {
                            Distance = distanceFromListing,
                            Item = item
                        });
                }

            }
            
            // Sort by distance, closest first
            proximityListings = proximityListings.OrderBy(n => n.Distance).ToList();

            // Packs the selected listing, its neighbours sorted nearest first and the radius used.
            // Ties keep their order from Listings, since OrderBy is stable.
            var results = ProximitySearchResult<ListingSummary>.Create(listing, proximityListings, searchRadiusInMiles);
            return results;
        }
    }
}
