/*
 * Wraps the listings API so that failures are absorbed. Each fetch catches every exception, logs
 * it, and returns null. For a single listing it returns a Result whose status separates success, a
 * Gone (410) response and other failures. It also keeps an in-memory history of viewed listings,
 * loaded from _MonkeyCacheService in the constructor and written back whole after each addition.
 * Adding a view saves the cache, sends a "ViewedListingsUpdated" message and then raises
 * ViewedListingAdded, in that order.
 */
using System;
using System.Collections.Generic;
using System.IO.Abstractions;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using CustomerApp.Common.Api;
using CustomerApp.Common.Helpers;
using CustomerApp.Common.Models;
using CustomerApp.Common.Models.Listings;
using CustomerApp.Common.Models.Requests;
using FormsToolkit;
using MonkeyCache;
using Newtonsoft.Json;
using Refit;
using Xamarin.Essentials;

namespace CustomerApp.Services
{
    /// <summary>
    /// Listing repository - has cached listing info (track viewed listings)
    /// </summary>
    public class ListingRepository : BaseService, IListingRepository
    {
        private readonly IListingsApi _ListingsApi;
        private readonly IPreferences _Preferences;
        /// <summary>
        /// Never null once the constructor has run, because PopulateViewedListings always leaves an
        /// instance here, empty when nothing was cached or loading failed.
        /// </summary>
        private ViewedListings _ViewedListings;
        private const string ViewedListingsKey = "user-viewedListings";

        public ListingRepository(IListingsApi api, IPreferences preferences)
        {
            _ListingsApi = api ?? throw new ArgumentNullException(nameof(api));
            _Preferences = preferences ?? throw new ArgumentNullException(nameof(preferences));

            // Runs in the constructor so the history is loaded before any other member reads or
            // appends to it.
            PopulateViewedListings();
        }

        /// <inheritdoc />
        public event EventHandler<DispositionId> ViewedListingAdded;


        /// <inheritdoc />
        public async Task<ListingsSearchResponse> GetListings(ListingsSearchRequest filters)
        {
            try
            {
                return await _ListingsApi.GetListings(filters);
            }
            catch (Exception ex)
            {
                
                // Any failure yields null, so callers must treat null as "no results" rather than
                // expect an exception.
                _Logger.Error("Failed to get Listings",ex);
                return null;
            }
        }

        /// <inheritdoc />
        public async Task<Result<Listing>> GetListingById(string id)
        {
            try
            {
                // The status is successful whatever listing value the API returned.
                return Result<Listing>.Create(await _ListingsApi.GetListingById(id), Result.Create(true));
            }
            catch (Exception ex)
            {
                // HTTP errors go to HandleGetListingByIdError. Any other exception is logged both
                // as an event and as an error, and is reported as NotFound.
                if (ex is ApiException apiException)
                {
                    return HandleGetListingByIdError(apiException, id); 
                }
                _Logger.Log("GetListingByIdFailed", new Dictionary<string, string> {{"listingId", id}});
                _Logger.Error("Failed to get Listing with id: " + id, ex);
                return Result<Listing>.Create(null, Result.NotFound(ResultTypes.NotFound.ToString()));
            }
        }

        /// <summary>
        /// Maps an API error to a Result. Status 410 becomes a NotImplmented result with an empty
        /// message and only an event log entry. Every other status becomes NotFound, logged under
        /// the same "GetListingByIdFailed" event name as non-API failures but without an error
        /// entry.
        /// </summary>
        private Result<Listing> HandleGetListingByIdError(ApiException apiException, string listingId)
        {
            // For various reasons a Listing may no longer exist in Sitecore. If so, it returns a Gone (410) error. We do
            // not want to report these errors in our logs or return an empty "NotFound" result. Doing so will generate
            // an excess of useless errors and case splits. Instead, return an empty NotImplemented result.
            if (apiException.StatusCode == HttpStatusCode.Gone)
            {
                _Logger.Log("GetListingByIdFailed_Gone", new Dictionary<string, string> { { "listingId", listingId } });
                return Result<Listing>.Create(null, Result.NotImplmented(string.Empty));
            }
            
            _Logger.Log("GetListingByIdFailed", new Dictionary<string, string> {{"listingId", listingId}});
            return Result<Listing>.Create(null, Result.NotFound(ResultTypes.NotFound.ToString()));
        }

        /// <inheritdoc />
        public async Task<ListingsSearchResponse> GetListingsByIds(ListingsByIdsRequest request)
        {
            try
            {
                return await _ListingsApi.GetListingsByIds(request);
            }
            catch (Exception ex)
            {
                _Logger.Error("Failed to get listings",ex);
                return null;
            }
        }

        /// <inheritdoc />
        public async Task<ListingsSearchResponse> GetNearByResultsWithFilters(string id, ListingsFilters filters)
        {

            try
            {
                // The filter object is flattened into the API's individual arguments in their
                // declared order. A null filters argument throws here and is caught below, so the
                // method returns null.
                return await _ListingsApi.GetNearbyListingsWithFiltersById(id, filters.MinimumPrice,
                    filters.MaximumPrice,
                    filters.MinimumSquareFootage, filters.MaximumSquareFootage, filters.MinimumBedrooms,
                    filters.MaximumBedrooms,
                    filters.MinimumBathrooms, filters.MaximumBathrooms, filters.MinimumLotSize, filters.MaximumLotSize,
                    filters.MinimumYearBuilt,
                    filters.MaximumYearBuilt, filters.InstantAccessOnly, filters.LanvilioHomesOnly, filters.MustHavePool,
                    filters.IncludeForSale, filters.IncludeComingSoon, filters.IncludeUnderContract, filters.City,
                    filters.ZipCode);
            }
            catch (Exception ex)
            {
                _Logger.Error("Failed to get nearby results",ex);
                return null;
            }
        }

        /// <inheritdoc />
        public List<ViewedListing> GetViewedListings()
        {
            // Sorting by DateTimeViewed descending puts the most recent view first. Repeat views
            // of one disposition stay as separate entries, since AddViewedListing never merges
            // them.
            return _ViewedListings.Listings.OrderByDescending(x=>x.DateTimeViewed).ToList();
        }

        /// <inheritdoc />
        public void PopulateViewedListings()
        {
            try
            {
                // TypeNameHandling.None stops the JSON from choosing which types to create, and
                // DateParseHandling.None keeps date-like strings from being parsed as dates while
                // reading. A missing entry falls back to an empty history.
                _ViewedListings = _MonkeyCacheService.Get<ViewedListings>(ViewedListingsKey, new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.None, DateParseHandling = DateParseHandling.None }) ?? new ViewedListings();
            }
            catch (Exception exception)
            {
                // The exception is swallowed. On a later call the history already in memory stays
                // in place, and on the first call the null check below supplies an empty one.
                _Logger.Error("An error occurred while attempting to load the user's viewed listings history from the cache.", exception);
            }
            
            if (_ViewedListings == null)
            {
                _ViewedListings = new ViewedListings();
            }
        }

        /// <summary>
        /// Rewrites the whole history under one key. An existing entry is emptied first, then the
        /// current object is stored with a 365-day expiry, and the "ViewedListingsUpdated" message
        /// is sent only after the store call returns.
        /// </summary>
        private void SaveCache()
        {

            if (_MonkeyCacheService.Exists(ViewedListingsKey))
            {
                _MonkeyCacheService.Empty(ViewedListingsKey);
            }

            _MonkeyCacheService.Add(ViewedListingsKey, _ViewedListings, TimeSpan.FromDays(365), null, null);

            FormsToolkit.MessagingService.Current.SendMessage("ViewedListingsUpdated");
        }
        
        /// <inheritdoc />
        public bool AddViewedListing(DispositionId dispositionId)
        {
            try
            {
                // Each view is stamped with the current UTC time. UserId is the email from
                // _Preferences.UserInfo, or null when that is absent.
                var viewedListing = new ViewedListing
                {
                    DispositionId = dispositionId, 
                    DateTimeViewed = DateTime.UtcNow,
                    UserId = _Preferences?.UserInfo?.Email
                };
                
                // The entry is added in memory before saving. If saving or an event handler
                // throws, the method returns false while the entry remains in the list.
                _ViewedListings.Listings.Add(viewedListing);

                OnViewedListingSaved(dispositionId);
                _Logger.Log("AddViewedListing", new Dictionary<string, string> {{"ViewedListingAdded", dispositionId.ToString()}});                

                return true;
            }
            catch (Exception ex)
            {
                _Logger.Error("Error while saving viewed listing",ex);
                return false;
            }
        }

        /// <summary>
        /// Persists first and raises ViewedListingAdded second, so handlers run only after
        /// SaveCache returns. A handler exception surfaces in AddViewedListing's catch.
        /// </summary>
        private void OnViewedListingSaved(DispositionId dispositionId)
        {
            SaveCache();
            ViewedListingAdded?.Invoke(this, dispositionId);
        }
    }
}
