/*
 * Keeps the app's current listings filter. It loads the filter lazily from the cache, or builds
 * defaults bounded around the user's position or the current market, and writes each accepted
 * change back to the cache. Callers read copies through GetFilters and push changes through
 * SetFilters. SetFilters deep-compares the new filter with the held one and only stores it and
 * raises FiltersChanged when something differs or a reset is forced. A "MarketHasChanged" message,
 * subscribed in the constructor, re-bounds the filter around the new market's coordinates. The
 * class also counts how many filter groups differ from the defaults and forwards saved-search
 * requests to the customer API.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using AsyncAwaitBestPractices.MVVM;
using Concrete.Mobile.Logging.Abstractions;
using CustomerApp.Common.Converters;
using CustomerApp.Common.Extensions;
using CustomerApp.Common.Helpers;
using CustomerApp.Common.Interfaces;
using CustomerApp.Common.Models;
using CustomerApp.Common.Models.CustomerProfile;
using CustomerApp.Helpers;
using FormsToolkit;
using KellermanSoftware.CompareNetObjects;
using Plugin.Geolocator.Abstractions;
using Xamarin.Forms.GoogleMaps;
using Position = Plugin.Geolocator.Abstractions.Position;

namespace CustomerApp.Services
{
    public class FiltersRepository : IFilterRepository
    {
        private const string FiltersCacheKey = "FiltersCacheKey";

        private readonly IMonkeyCache _Cache;

        private readonly ILogger _Logger;

        private readonly IMessagingService _MessagingService;

        private readonly IPreferences _Preferences;

        private readonly ICustomerApiService _customerApiService;

        /// <summary>
        /// In-memory current filter. It is null until first loaded or after ClearFilters, and it is
        /// the instance GetFilters clones and SetFilters compares against.
        /// </summary>
        private ListingsFilters _filter;

        public FiltersRepository(
            ILogger logger,
            IMonkeyCache monkeyCache,
            IMessagingService messagingService,
            IPreferences preferences,
            ICustomerApiService customerApiService)
        {
            _Logger = logger ?? throw new ArgumentNullException(nameof(logger));
            _Cache = monkeyCache ?? throw new ArgumentNullException(nameof(monkeyCache));
            _MessagingService = messagingService ?? throw new ArgumentNullException(nameof(messagingService));
            _Preferences = preferences ?? throw new ArgumentNullException(nameof(preferences));
            _customerApiService = customerApiService ?? throw new ArgumentNullException(nameof(customerApiService));
            // Subscribing here means market changes are handled from right after construction for
            // the lifetime of the repository.
            SetupMessaging();
        }

        public event EventHandler<ListingsFilters> FiltersChanged;

        public ICommand UpdateOrCreateFiltersCommand { get; set; }

        /// <summary>
        /// Looks in order at the held filter, then the cached one, then freshly created defaults.
        /// The returned clone lets callers edit freely; edits take effect only when passed back
        /// through SetFilters.
        /// </summary>
        public ListingsFilters GetFilters()
        {
            if (_filter is null)
            {
                if (_Cache.Exists(FiltersCacheKey))
                {
                    _filter = _Cache.Get<ListingsFilters>(FiltersCacheKey);
                }

                if (_filter is null)
                {
                    // CreateNewFilters fills _filter itself and logs failures instead of throwing
                    // them.
                    CreateNewFilters();
                }
            }

            return _filter.Clone();
        }

        /// <summary>
        /// A stored position takes precedence; without one, the current market's coordinates are
        /// used.
        /// </summary>
        public Position GetPosition() => _Preferences.CurrentPosition ?? GetPositionFromCurrentMarket();

        private Position GetPositionFromCurrentMarket()
        {
            var market = _Preferences.CurrentMarket;
            return new Xamarin.Forms.GoogleMaps.Position(market.Coordinates.Latitude, market.Coordinates.Longitude)
                .ToGeolocatorPosition();
        }

        /// <summary>
        /// With broadcastChanges false the filter is only cleared, and the next GetFilters rebuilds
        /// it. With true it is rebuilt at once and FiltersChanged fires with the new filter.
        /// </summary>
        public void ResetFilters(bool broadcastChanges = true)
        {
            ClearFilters();
            if (!broadcastChanges)
            {
                return;
            }
            CreateNewFilters();
            OnFiltersChanged();
        }


        private void ClearFilters()
        {
            // Removing the cache entry as well as the field stops GetFilters from reloading the
            // old filter.
            _Cache.Empty(FiltersCacheKey);
            _filter = null;
        }

        private void OnFiltersChanged()
        {
            // Subscribers receive the held instance, not a clone.
            FiltersChanged?.Invoke(this, _filter);
        }


        public bool SetFilters(ListingsFilters filters, bool broadcastChanges = true, bool reset = false)
        {
            if (filters is null)
            {
                return false;
            }

            // CompareLogic compares by property values. A filter with identical values counts as
            // equal, and the call then changes nothing and returns false. reset forces the store
            // and broadcast anyway.
            CompareLogic objectComparer = new CompareLogic();
            var objectComparison = objectComparer.Compare(_filter, filters);
            bool areEqual = objectComparison.AreEqual;
            if (!areEqual || reset)
            {
                // Keeps a copy, not the caller's instance.
                _filter = filters.Clone();
                if (_Cache.Exists(FiltersCacheKey))
                {
                    _Cache.Empty(FiltersCacheKey);
                }

                // The stored filter stays in the cache for 365 days before it expires.
                _Cache.Add(FiltersCacheKey, _filter, TimeSpan.FromDays(365));

                if (broadcastChanges)
                {
                    OnFiltersChanged();
                }

                return true;
            }

            return false;
        }

        private void SetupMessaging()
        {
            _MessagingService.Subscribe("MarketHasChanged", OnMarketUpdated);
        }

        /// <summary>
        /// Handler for "MarketHasChanged". Any exception, for example from reading the market's
        /// coordinates, is logged and swallowed so the message sender is unaffected.
        /// </summary>
        private void OnMarketUpdated(IMessagingService messagingService)
        {
            try
            {
                var market = _Preferences.CurrentMarket;
                Position pos = new Xamarin.Forms.GoogleMaps.Position(
                    market.Coordinates.Latitude,
                    market.Coordinates.Longitude).ToGeolocatorPosition();
                UpdateFilterBoundsByPosition(pos);
            }
            catch (Exception ex)
            {
                _Logger.Error("Creating Filters Blewed up", ex);
            }
        }

        /// <summary>
        /// Works on a copy from GetFilters and stores it without raising FiltersChanged, so
        /// boundary updates alone do not notify subscribers. The updated copy is returned.
        /// </summary>
        public ListingsFilters UpdateFilterBoundary(Boundary boundary)
        {
            if (boundary is null)
            {
                throw new ArgumentNullException(nameof(boundary));
            }

            ListingsFilters filter = GetFilters();
            filter.Boundary = boundary;
            SetFilters(filter, false);
            return filter;
        }

        /// <summary>
        /// Builds a span with a 2-mile radius around the position, but CurrentBounds saved in
        /// preferences win when present. In that case the position plays no part in the result.
        /// </summary>
        public Boundary UpdateFilterBoundsByPosition(Position position)
        {
            var span = MapSpan.FromCenterAndRadius(position.ToGoogleMapsPosition(),
                Xamarin.Forms.GoogleMaps.Distance.FromMiles(2));

            Boundary boundaries = Boundary.FromBounds(_Preferences.CurrentBounds ?? span.ToCustomBounds());
            UpdateFilterBoundary(boundaries);
            return boundaries;
        }

        /// <summary>
        /// _filter is set to defaults first so that UpdateFilterBoundsByPosition, which reads
        /// through GetFilters, gets a clone of them. Without this, GetFilters would find no filter
        /// and call back into this method.
        /// </summary>
        private void CreateNewFilters()
        {
            try
            {
                _filter = new ListingsFilters().GetDefaultListingsFilters();
                var position = _Preferences.CurrentPosition ?? GetPositionFromCurrentMarket();

                UpdateFilterBoundsByPosition(position);
                
                SetFilters(_filter);
            }
            catch (Exception ex)
            {
                _Logger.Error("Creating Filters Blewed up", ex);
            }
        }

        /// <summary>
        /// Counts groups of settings that differ from the defaults. A range counts once even if
        /// both ends changed, and the three listing-status flags count as one. For example, a
        /// changed minimum price plus changed minimum and maximum bedrooms gives 2. Returns null
        /// rather than 0 when nothing differs.
        /// </summary>
        public int? GetTotalFiltersChanged()
        {
            int num = 0;
            var defaultFilters = new ListingsFilters().GetDefaultListingsFilters();

            if (!Equals(defaultFilters.MinimumPrice, _filter.MinimumPrice) ||
                !Equals(defaultFilters.MaximumPrice, _filter.MaximumPrice))
            {
                num++;
            }

            if (!Equals(defaultFilters.PropertyType, _filter.PropertyType))
            {
                num++;
            }

            if (!Equals(defaultFilters.MinimumBedrooms, _filter.MinimumBedrooms) ||
                !Equals(defaultFilters.MaximumBedrooms, _filter.MaximumBedrooms))
            {
                num++;
            }

            if (!Equals(defaultFilters.MinimumBathrooms, _filter.MinimumBathrooms) ||
                !Equals(defaultFilters.MaximumBathrooms, _filter.MaximumBathrooms))
            {
                num++;
            }

            if (!Equals(defaultFilters.MinimumSquareFootage, _filter.MinimumSquareFootage) ||
                !Equals(defaultFilters.MaximumSquareFootage, _filter.MaximumSquareFootage))
            {
                num++;
            }

            if (!Equals(defaultFilters.MinimumLotSize, _filter.MinimumLotSize) ||
                !Equals(defaultFilters.MaximumLotSize, _filter.MaximumLotSize))
            {
                num++;
            }

            if (!Equals(defaultFilters.IncludeForSale, _filter.IncludeForSale) ||
                !Equals(defaultFilters.IncludeUnderContract, _filter.IncludeUnderContract) ||
                !Equals(defaultFilters.IncludeComingSoon, _filter.IncludeComingSoon))
            {
                num++;
            }

            if (!Equals(defaultFilters.MinimumYearBuilt, _filter.MinimumYearBuilt) ||
                !Equals(defaultFilters.MaximumYearBuilt, _filter.MaximumYearBuilt))
            {
                num++;
            }

            if (!Equals(defaultFilters.HousePlan, _filter.HousePlan))
            {
                num++;
            }

            if (!Equals(defaultFilters.MustHavePool, _filter.MustHavePool))
            {
                num++;
            }

            if (!Equals(defaultFilters.LanvilioHomesOnly, _filter.LanvilioHomesOnly))
            {
                num++;
            }

            return num > 0 ? new int?(num) : null;
        }

        /// <summary>
        /// Converts the filters into the API's search format and adds the city, state and zip. The
        /// result is true when the API returns a saved search object.
        /// </summary>
        public async Task<bool> SaveSearchAsync(string savedSearchName, ListingsFilters currentFilters, SaveSearchCityStateZip cityStateZip)
        {
            var savedSearchReq = new SavedSearchRequest()
            {
                Name = savedSearchName,
                Filters = ListingsFiltersConverter.ToSearchFilters(currentFilters),
                City = cityStateZip.City,
                State = cityStateZip.State,
                ZipCode = cityStateZip.ZipCode
            };

            var savedSearch = await _customerApiService.SaveSearchAsync(savedSearchReq);
            return savedSearch.IsNotNull();
        }

        /// <summary>
        /// The result is true when the API returns a non-null saved search.
        /// </summary>
        public async Task<bool> UpdateSavedSearchAsync(SavedSearchRequest savedSearchRequest)
        {
            var savedSearch = await _customerApiService.UpdateSavedSearchAsync(savedSearchRequest);
            return savedSearch.IsNotNull();
        }
    }
}
