/*
 * Backs the home screen: it loads pages of listings from the search repository using the saved
 * filters, narrowed to a 20-mile box around either the device position or the current market. It
 * keeps a favorites list in step with the favorites repository and can also look up the nearest
 * listing from a homes-only search. InitAsync runs the first load in a fixed order: the sort from
 * preferences, then listings, then favorites, then an offer-request check that may open a modal.
 * Filter changes, sort changes, pull-to-refresh and paging all end in
 * ExecuteFetchListingPageCommand, whose offset is the current collection size.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using AsyncAwaitBestPractices.MVVM;
using MvvmHelpers;
using Concrete.Mobile.Geolocation.Abstractions;
using CustomerApp.Common;
using CustomerApp.Common.Extensions;
using CustomerApp.Common.Helpers;
using CustomerApp.Common.Models;
using CustomerApp.Common.Interfaces;
using CustomerApp.Common.Models.Enums;
using CustomerApp.Common.Models.Listings;
using CustomerApp.Helpers;
using CustomerApp.Pages;
using FreshMvvmExtended;
using FormsToolkit;
using Plugin.Geolocator.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using Position = Xamarin.Forms.GoogleMaps.Position;

namespace CustomerApp.ViewModels
{
    public class HomeViewModel : BaseViewModel
    {
        private readonly IAuthenticationService _AuthenticationService;
        private readonly IFavorites _FavoritesRepository;
        private readonly IFilterRepository _FilterRepository;
        private readonly IGeolocationService _GeolocationService;
        private readonly IPlaces _PlacesService;
        private readonly IListingsSearchRequestRepository _ListingsSearchRequestRepository;
        private readonly IPlatformHelpers _PlatformHelpers;
        private readonly ICustomerApiService _customerApiService;

        /// <summary>
        /// Bound lists start empty rather than null, so ShowFavoriteListings and the Count check in
        /// GetListings are safe before the first load.
        /// </summary>
        private ObservableRangeCollection<ListingViewViewModel> _FavoriteListings = new ObservableRangeCollection<ListingViewViewModel>();
        private ObservableRangeCollection<ListingViewViewModel> _ListingCollection = new ObservableRangeCollection<ListingViewViewModel>();
        private ListingViewViewModel _SelectedListViewItem;
        private ListingViewViewModel _SelectedFavoriteListViewItem;
        private ListingsFilters _ListingCollectionFilters;
        private bool _LocalBusyFlag;
        private bool _IsCollectionRefreshing;
        /// <summary>
        /// Number of remaining items used for paging; ResetListingCollectionView restores 5, and an
        /// empty page sets -1.
        /// </summary>
        private int _ItemThreshold = 5;
        private SortBy _CurrentSort = SortBy.Featured;
        private ListingSummary _ClosestProximalProperty;
        /// <summary>
        /// InitAsync overwrites both the sort and this label from preferences before the first
        /// fetch.
        /// </summary>
        private string _CurrentSortLabel = "Recommended";
        
        private IAsyncCommand<DispositionId> _HorizontalListViewItemTappedCommand;
        private IAsyncCommand<DispositionId> _SelectedFavoriteListViewItemTapped;
        private IAsyncCommand<DispositionId> _ListViewItemTappedCommand;
        private ICommand _GetSortedListingsCommand;

        public HomeViewModel(
            IListingsSearchRequestRepository listingsSearchRequestRepository,
            IFavorites favoritesRepository,
            IGeolocationService geolocationService,
            IFilterRepository filtersRepository,
            IPlaces places, 
            IPlatformHelpers platformHelpers,
            IAuthenticationService authenticationService,
            ICustomerApiService customerApiService)
        {
            // Every dependency is required; a null one fails construction at once rather than at
            // first use.
            _ListingsSearchRequestRepository = listingsSearchRequestRepository ?? throw new ArgumentNullException(nameof(listingsSearchRequestRepository));
            _AuthenticationService = authenticationService ?? throw new ArgumentNullException(nameof(authenticationService));
            _FavoritesRepository = favoritesRepository ?? throw new ArgumentNullException(nameof(favoritesRepository));
            _FilterRepository = filtersRepository ?? throw new ArgumentNullException(nameof(filtersRepository));
            _GeolocationService = geolocationService ?? throw new ArgumentNullException(nameof(geolocationService));
            _PlacesService = places ?? throw new ArgumentNullException(nameof(places));
            _PlatformHelpers = platformHelpers ?? throw new ArgumentNullException(nameof(platformHelpers));
            _customerApiService = customerApiService ?? throw new ArgumentNullException(nameof(customerApiService));

            // FiltersRepo_FiltersChanged clears and reloads the listings each time the saved
            // filters change.
            _FilterRepository.FiltersChanged += FiltersRepo_FiltersChanged;

            RefreshListingsCollectionCommand = new Command(async () => await ExecuteRefreshListingsCollectionCommand());
            // This is the only caller that passes true, so scroll paging appends; every other
            // fetch replaces the collection.
            FetchListingPageCommand = new Command(async () => await ExecuteFetchListingPageCommand(true));
            ChangeSortCommand = new Command(async () => await ExecuteChangeSortCommand());
            OpenListingDetailsCommand = new Command(async () => await ExecuteOpenListingDetailsCommand());
            // Subscribes to favorites updates so the favorites row refreshes without reloading
            // listings.
            SetupMessaging();
        }

        public ObservableRangeCollection<ListingViewViewModel> FavoriteListings
        {
            get => _FavoriteListings;
            set
            {
                if (Equals(_FavoriteListings, value)) return;
                _FavoriteListings = value;
                // ShowFavoriteListings is derived from this collection, so it must be re-raised
                // whenever the instance is swapped.
                RaisePropertyChanged(nameof(ShowFavoriteListings));
                RaisePropertyChanged(nameof(FavoriteListings));
            }
        }

        public ObservableRangeCollection<ListingViewViewModel> ListingCollection
        {
            get => _ListingCollection;
            set
            {
                if (Equals(_ListingCollection, value)) return;
                _ListingCollection = value;
                RaisePropertyChanged(nameof(ListingCollection));
            }
        }

        public ListingViewViewModel SelectedFavoriteListViewItem
        {
            get => this._SelectedFavoriteListViewItem;

            set
            {
                // Guard also stops the recursion below: the inner assignment of null passes
                // through once, raises, and returns at the null check.
                if (object.Equals(this._SelectedFavoriteListViewItem, value)) return;
                this._SelectedFavoriteListViewItem = value;
                this.RaisePropertyChanged(nameof(SelectedFavoriteListViewItem));

                if (this._SelectedFavoriteListViewItem is null) return;
                // Runs the navigation command with the item's Id, then clears the selection so
                // that tapping the same item again counts as a new change.
                this.SelectedFavoriteListViewItemTapped.Execute(this._SelectedFavoriteListViewItem.Id);
                this.SelectedFavoriteListViewItem = null;
            }
        }

        public ListingViewViewModel SelectedListViewItem
        {
            get => _SelectedListViewItem;

            set
            {
                if (object.Equals(_SelectedListViewItem, value)) return;
                _SelectedListViewItem = value;
                RaisePropertyChanged(nameof(SelectedListViewItem));

                if (_SelectedListViewItem == null) return;
                SelectedListViewItemTapped.Execute(_SelectedListViewItem.Id);
                // Same select-then-clear pattern as the favorites list: a non-null value triggers
                // navigation and is immediately reset to null.
                SelectedListViewItem = null;
            }
        }

        /// <summary>
        /// Computed on each read; callers that mutate FavoriteListings in place must raise this
        /// name themselves, as PopulateFavorites does.
        /// </summary>
        public bool ShowFavoriteListings => this.FavoriteListings.Any();

        public ListingsFilters ListingCollectionFilters
        {
            get => _ListingCollectionFilters;
            set
            {
                if (object.Equals(_ListingCollectionFilters, value)) return;
                _ListingCollectionFilters = value;
                RaisePropertyChanged(nameof(ListingCollectionFilters));
            }
        }

        public int ItemThreshold
        {
            get => _ItemThreshold;
            set
            {
                if (_ItemThreshold == value) return;
                _ItemThreshold = value;
                RaisePropertyChanged(nameof(ItemThreshold));
            }
        }

        public bool LocalBusyFlag
        {
            get => _LocalBusyFlag;
            set
            {
                if (_LocalBusyFlag == value) return;
                _LocalBusyFlag = value;
                RaisePropertyChanged(nameof(LocalBusyFlag));
            }
        }

        public bool IsCollectionRefreshing
        {
            get => _IsCollectionRefreshing;
            set
            {
                if (_IsCollectionRefreshing == value) return;
                _IsCollectionRefreshing = value;
                RaisePropertyChanged(nameof(IsCollectionRefreshing));
            }
        }

        public SortBy CurrentSort
        {
            get => _CurrentSort;
            set
            {
                if (_CurrentSort == value) return;
                _CurrentSort = value;
                RaisePropertyChanged(nameof(CurrentSort));
            }
        }

        public string CurrentSortLabel
        {
            get => _CurrentSortLabel;
            set
            {
                if (_CurrentSortLabel == value) return;
                _CurrentSortLabel = value;
                RaisePropertyChanged(nameof(CurrentSortLabel));
            }
        }

        public ListingSummary ClosestProximalProperty
        {
            get => _ClosestProximalProperty;
            set
            {
                if (object.Equals(_ClosestProximalProperty, value)) return;
                _ClosestProximalProperty = value;
                // HasProximalProperty depends on this value, so it is raised alongside it.
                RaisePropertyChanged(nameof(HasProximalProperty));
                RaisePropertyChanged(nameof(ClosestProximalProperty));
            }
        }

        public bool HasProximalProperty => ClosestProximalProperty != null;

        /// <summary>
        /// Private wrapper over the backing field so that lazily creating the command also raises
        /// change for the public SelectedHorizontalListViewItemTapped.
        /// </summary>
        private IAsyncCommand<DispositionId> _selectedHorizontalListViewItemTapped
        {
            get => _HorizontalListViewItemTappedCommand;

            set
            {
                if (object.Equals(_HorizontalListViewItemTappedCommand, value)) return;

                _HorizontalListViewItemTappedCommand = value;
                RaisePropertyChanged(nameof(SelectedHorizontalListViewItemTapped));
                RaisePropertyChanged(nameof(_selectedHorizontalListViewItemTapped));
            }
        }

        /// <summary>
        /// Commands are created on first read and cached; all three tap commands navigate to the
        /// details page with the tapped id.
        /// </summary>
        public IAsyncCommand<DispositionId> SelectedFavoriteListViewItemTapped => this._SelectedFavoriteListViewItemTapped ?? (this._SelectedFavoriteListViewItemTapped = new AsyncCommand<DispositionId>(ExecuteSelectedFavoriteListViewTapped));
        public IAsyncCommand<DispositionId> SelectedHorizontalListViewItemTapped => _selectedHorizontalListViewItemTapped ?? (_selectedHorizontalListViewItemTapped = new AsyncCommand<DispositionId>(ExecuteSelectedHorizontalListViewTapped));

        private IAsyncCommand<DispositionId> _selectedListViewItemTapped
        {
            get => _ListViewItemTappedCommand;

            set
            {
                if (object.Equals(_ListViewItemTappedCommand, value)) return;

                _ListViewItemTappedCommand = value;
                RaisePropertyChanged(nameof(SelectedListViewItemTapped));
                RaisePropertyChanged(nameof(_selectedListViewItemTapped));
            }
        }

        public IAsyncCommand<DispositionId> SelectedListViewItemTapped => _selectedListViewItemTapped ?? (_selectedListViewItemTapped = new AsyncCommand<DispositionId>(ExecuteSelectedListViewItemTapped));
        /// <summary>
        /// Wraps GetListings with its default, so it only reloads when the collection is empty;
        /// FiltersRepo_FiltersChanged empties it first.
        /// </summary>
        public ICommand GetSortedListingsCommand => _GetSortedListingsCommand ?? (_GetSortedListingsCommand = new Command(async () => await GetListings()));
        public ICommand RefreshListingsCollectionCommand { get; }
        public ICommand FetchListingPageCommand { get; }
        public ICommand ChangeSortCommand { get; }
        public ICommand OpenListingDetailsCommand { get; }

        public override async Task InitAsync(object initData)
        {
            await base.InitAsync(initData);
            _Logger.Log("HomeViewModelInit");
            // Sort and its display label both come from the stored preference; the label is the
            // enum member's Display attribute Name.
            CurrentSort = _Preferences.HomePageSortBy;
            CurrentSortLabel = _Preferences.HomePageSortBy.GetAttribute<System.ComponentModel.DataAnnotations.DisplayAttribute>().Name;
            // Awaited before favorites and the offer check, so listings load first; failures are
            // logged inside GetListings and do not stop the later steps.
            await GetListings();
            PopulateFavorites();
            await CheckForActiveOfferRequestsAsync();
        }

        #region Command Handlers

        private async Task ExecuteSelectedHorizontalListViewTapped(DispositionId id)
        {
            await _NavigationService.GoToPage<DispositionDetailsViewModel>(id);
        }

        private async Task ExecuteSelectedFavoriteListViewTapped(DispositionId id)
        {
            await _NavigationService.GoToPage<DispositionDetailsViewModel>(id);
        }

        private async Task ExecuteSelectedListViewItemTapped(DispositionId id)
        {
            await _NavigationService.GoToPage<DispositionDetailsViewModel>(id);
        }

        private async Task ExecuteOpenListingDetailsCommand()
        {
            // Expects ClosestProximalProperty to be set; HasProximalProperty reports whether it
            // is.
            await _NavigationService.GoToPage<DispositionDetailsViewModel>(ClosestProximalProperty.Id);
        }

        private async Task GetListings(bool sortHasChanged = false)
        {    
            try
            { 
                // Reloads only on first load (empty collection) or an explicit sort change;
                // otherwise the existing pages are kept and the call does nothing but clear the
                // busy flag.
                if (ListingCollection.Count == 0 || sortHasChanged)
                {
                    SetBusyFlag(true);
                    
                    // Filters must be reset before the fetch because
                    // ExecuteFetchListingPageCommand reads _ListingCollectionFilters directly.
                    SetPositionListingFiltersToDefault();

                    await ExecuteFetchListingPageCommand();

                    // The nearest-home lookup needs ListingCollectionFilters set, which the line
                    // above guarantees.
                    if (_SettingsService.ShowCloseToNearbyProperty)
                        await GetNearestLanvilioHome();
                }
            }
            catch (Exception ex)
            {
                _Logger.Error("Unable to retrieve listings", ex);
            }
            finally
            {
                // Runs on every path, including when no reload happened and SetBusyFlag(true) was
                // never called.
                SetBusyFlag(false);
            }
        }

        /// <summary>
        /// Starts from the repository's saved filters, replaces the area with a box of 20 miles
        /// around GetPositionFromLocation, and drops City and ZipCode so the box alone sets the
        /// area.
        /// </summary>
        private void SetPositionListingFiltersToDefault()
        {
            ListingsFilters savedFilters = _FilterRepository.GetFilters();
            ListingCollectionFilters = savedFilters;
            // For example, with the Nearby sort and a known device position the box is centred on
            // the device; with any other sort it is centred on the current market's coordinates.
            Boundary boundary = PositionHelper.CalculateBoundingCoordinates(MapSpan.FromCenterAndRadius(GetPositionFromLocation(), Distance.FromMiles(20)));
            ListingCollectionFilters.Boundary = boundary;
            ListingCollectionFilters.City = null;
            ListingCollectionFilters.ZipCode = null;
        }

        /// <summary>
        /// Differs from the default filters in two ways: it restricts results to LanvilioHomesOnly,
        /// and it passes ignoreSort so the device position is used whenever one is known, whatever
        /// the sort. City and ZipCode are left as saved.
        /// </summary>
        private ListingsFilters GetListingFiltersForNearby()
        {
            ListingsFilters savedFilters = _FilterRepository.GetFilters();
            savedFilters.LanvilioHomesOnly = true;
            Boundary boundary = PositionHelper.CalculateBoundingCoordinates(MapSpan.FromCenterAndRadius(GetPositionFromLocation(true), Distance.FromMiles(20)));
            savedFilters.Boundary = boundary;
            return savedFilters;
        } 

        /// <summary>
        /// A new instance rather than Clear, so the ListingCollection setter raises change; the
        /// paging threshold goes back to 5 because an empty page may have set it to -1.
        /// </summary>
        private void ResetListingCollectionView()
        {
            ListingCollection = new ObservableRangeCollection<ListingViewViewModel>();
            ItemThreshold = 5;
        }
        
        private async Task ExecuteFetchListingPageCommand(bool addItems = false)
        {
            // A fetch already in progress makes later calls return at once, so a scroll event and
            // a refresh cannot request pages concurrently.
            if (LocalBusyFlag) return;
            
            try
            {
                LocalBusyFlag = true;
                // The offset is the number of items already held: with 50 loaded, the next request
                // asks for 25 items starting at 50. Callers that replace rather than append reset
                // the collection first, so their offset is 0.
                int offset = _ListingCollection.Count;
                Coordinate coordinate = GetCoordinateFromLocation();
                // The repository reports success as a bool and exposes the page through
                // HomeListings, which is read below.
                var success = await _ListingsSearchRequestRepository.GetHomeListings(_ListingCollectionFilters, coordinate, System.Threading.CancellationToken.None, 25, offset, CurrentSort);

                if (success)
                {
                    // An empty page sets the threshold to -1 and keeps the current items; the
                    // return still runs the finally block, so LocalBusyFlag is cleared.
                    if (_ListingsSearchRequestRepository.HomeListings.Count == 0)
                    {
                        ItemThreshold = -1;
                        return;
                    }

                    List<ListingViewViewModel> fetched = null;
                    
                    // Each summary is wrapped in a ListingViewViewModel that carries the favorites
                    // repository and platform helpers.
                    fetched = (from listing in _ListingsSearchRequestRepository.HomeListings select new ListingViewViewModel(_FavoritesRepository, _PlatformHelpers, listing)).ToList();

                    if (addItems)
                        ListingCollection.AddRange(fetched);
                    else
                        ListingCollection.ReplaceRange(fetched);
                }
                else
                {
                    // Both a false result and an exception show the error dialog; the exception is
                    // also logged.
                    await HandleUnexpectedApiError(showDialog: true);
                }
            }
            catch (Exception ex)
            {
                _Logger.Error("Error fetching next page of recent listings", ex);
                await HandleUnexpectedApiError(showDialog: true);
            }
            finally
            {
                // Cleared on success, empty page, failure and exception alike, so the guard above
                // never stays locked.
                LocalBusyFlag = false;
            }
        }

        private async Task ExecuteRefreshListingsCollectionCommand()
        {
            try
            {
                // Clears first so the fetch below starts at offset 0 and replaces the list, and so
                // the threshold is restored.
                ResetListingCollectionView();
                SetPositionListingFiltersToDefault();
                await ExecuteFetchListingPageCommand();
            }
            catch (Exception exception)
            {
                _Logger.Error("Unable to refresh collection", exception);
            }
            finally
            {
                // Cleared after every outcome, including failures, which are only logged here.
                IsCollectionRefreshing = false;
            }
        }

        private void PopulateFavorites()
        {
            List<ListingSummary> favoriteListingSummaries = _FavoritesRepository.GetFavoriteListings();
            
            // A non-empty result replaces the contents of the existing collection in place; an
            // empty one swaps in a new collection through the setter.
            if(favoriteListingSummaries.Any())
            {
                var favoriteListingSummaryViewModels = (from listing in favoriteListingSummaries select new ListingViewViewModel(_FavoritesRepository, _PlatformHelpers, listing)).ToList();
                FavoriteListings.ReplaceRange(favoriteListingSummaryViewModels);
            }
            else
            {
                FavoriteListings = new ObservableRangeCollection<ListingViewViewModel>();
            }
            // ReplaceRange does not go through the FavoriteListings setter, so this raise is what
            // updates ShowFavoriteListings on that path.
            RaisePropertyChanged(nameof(ShowFavoriteListings));
        }

        private void SetupMessaging()
        {
            // Unsubscribing first keeps a repeated call from registering a second handler for the
            // same message.
            MessagingService.Unsubscribe("FavoritesUpdated");
            MessagingService.Subscribe("FavoritesUpdated", service =>
            {
                PopulateFavorites();
            });
        }
        
        #endregion
        
        #region Bindable Commands
        /// <summary>
        /// The filters argument is not used: ResetListingCollectionView empties the collection, so
        /// the Count check in GetListings passes and the filters are reread from the repository.
        /// </summary>
        public void FiltersRepo_FiltersChanged(object sender, ListingsFilters filters)
        {
            ResetListingCollectionView();
            GetSortedListingsCommand.Execute(null);
        }

        private async Task ExecuteChangeSortCommand()
        {
            const string cancel = "Cancel";
            
            // Builds the action sheet choices from the Display names of every SortBy value except
            // None, in enum order.
            var sortByList = Enum.GetValues(typeof(SortBy))
                .Cast<SortBy>()
                .Where(v => v != SortBy.None)
                .Select(v => v
                    .GetAttribute<System.ComponentModel.DataAnnotations.DisplayAttribute>().Name)
                .ToArray();
 
            var action = await CoreMethods.DisplayActionSheet("Sort by:", cancel, null, sortByList);
            
            // Any reply other than "Cancel" is treated as a choice of sort.
            if (action != cancel)
            {
                // Maps the chosen Display name back to its enum value by reflecting over the
                // public static fields of SortBy and matching the DisplayAttribute Name.
                var sort = typeof(SortBy)
                    .GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static)
                    .Select(f => new
                    {
                        f,
                        attribute = Attribute.GetCustomAttribute(f, typeof(System.ComponentModel.DataAnnotations.DisplayAttribute)) as System.ComponentModel.DataAnnotations.DisplayAttribute
                    })
                    .Where(a => a.attribute != null && a.attribute.Name == action)
                    .Select(a => (SortBy)a.f.GetValue(null)).ToList();
                
                CurrentSortLabel = action;
                
                // A name that matches no field falls back to Recommended, although the label keeps
                // the text that was returned.
                CurrentSort = sort.Any() ? sort.First() : SortBy.Recommended;

                // Stored so that InitAsync restores this sort on the next visit.
                _Preferences.HomePageSortBy = CurrentSort;

                // Emptying the collection makes the fetch start at offset 0 and restores paging
                // before the forced reload.
                ResetListingCollectionView();

                await GetListings(sortHasChanged: true);
            }
        }
        
        private Coordinate GetCoordinateFromLocation()
        {
            // Device coordinates are sent only for the Nearby sort and only when a position is
            // known; every other case uses the current market's coordinates.
            if (_CurrentSort == SortBy.Nearby && _geolocationService.CurrentPosition != null)
            {
                return new Coordinate(_GeolocationService.CurrentPosition.Latitude,
                    _GeolocationService.CurrentPosition.Longitude);
            }
            
            return new Coordinate(_Preferences.CurrentMarket.Coordinates.Latitude, _Preferences.CurrentMarket.Coordinates.Longitude);
        }
                
        private Position GetPositionFromLocation(bool ignoreSort = false)
        {
            // Because | binds tighter than &&, this reads as (Nearby or ignoreSort) and position
            // known. With ignoreSort true and no position, the market coordinates are still
            // returned.
            if (_CurrentSort == SortBy.Nearby | ignoreSort && _geolocationService.CurrentPosition != null)
            {
                return new Position(_GeolocationService.CurrentPosition.Latitude,
                    _GeolocationService.CurrentPosition.Longitude);
            }
            
            return new Position(_Preferences.CurrentMarket.Coordinates.Latitude, _Preferences.CurrentMarket.Coordinates.Longitude);
        }

        public override async void GeolocationServiceOnCurrentPositionChanged(object sender, PositionEventArgs e)
        {
            // Lookups are limited by the setting and by LastLocationUpdateTime being more than 60
            // seconds old; within that window an update only reaches the base handler.
            if (_SettingsService.ShowCloseToNearbyProperty && LastLocationUpdateTime < DateTime.Now - TimeSpan.FromSeconds(60))
            {
                var previousPosition = CurrentPosition?.ToGoogleMapsPosition();
                var newPosition = e.Position?.ToGoogleMapsPosition();

                // A missing old or new position counts as a move, so the first fix triggers a
                // lookup.
                if (!ArePositionsApproximatelyEqual(previousPosition, newPosition))
                {
                    try
                    {
                        // Caught here because this handler is async void, so an exception would
                        // otherwise have no awaiting caller.
                        await GetNearestLanvilioHome();
                    }
                    catch (Exception ex)
                    {
                        _Logger.Error("Unable to retrieve nearest home", ex);
                    }
                }
            }
            // Called after the nearest-home check on every path.
            base.GeolocationServiceOnCurrentPositionChanged(sender, e);
        }

        /// <summary>
        /// Compares each axis separately against epsilon in degrees. For example, a latitude change
        /// of 0.1 and a longitude change of 0.3 is not equal, because 0.3 &gt; 0.2.
        /// </summary>
        private bool ArePositionsApproximatelyEqual(Position? previousPosition, Position? newPosition, double epsilon = 0.2)
        {
            if (!previousPosition.HasValue || !newPosition.HasValue)
                return false;

            var longitudeDifference = Math.Abs(previousPosition.Value.Longitude - newPosition.Value.Longitude);
            var latitudeDifference = Math.Abs(previousPosition.Value.Latitude - newPosition.Value.Latitude);

            return longitudeDifference <= epsilon && latitudeDifference <= epsilon;
        }

        private async Task GetNearestLanvilioHome()
        {
            // ListingCollectionFilters is null until SetPositionListingFiltersToDefault has run
            // once, so no lookup happens before the first listings load.
            if (ListingCollectionFilters == null || _geolocationService?.CurrentPosition == null)
                return;

            var savedFilters = GetListingFiltersForNearby();
            // The result replaces the current value, including with whatever the repository
            // returns when nothing is found.
            ClosestProximalProperty = await _ListingsSearchRequestRepository.GetNearestListingSummary(savedFilters, System.Threading.CancellationToken.None);
        }
        
        private async Task CheckForActiveOfferRequestsAsync()
        {
            // Skipped for guests and for users whose email is known to be unconfirmed; an unknown
            // confirmation state (null) still goes ahead.
            if (!_AuthenticationService.IsAuthenticated || _Preferences?.UserInfo?.IsEmailConfirmed == false)
            {
                return;
            }
            
            SetBusyFlag(true);

            try
            {
                (ResponseCode responseCode, IEnumerable<OfferRequestDetails> offerRequestDetails) = await _customerApiService.LoadAllRequestsAsync();
                
                // A failed call or a null list ends the check quietly; the finally block still
                // clears the busy flag.
                if (responseCode != ResponseCode.Success || offerRequestDetails is null) return;
                
                List<OfferRequestDetails> requests = offerRequestDetails.ToList();
                
                // The modal is shown only if it has not been shown before and at least one request
                // is under contract; this method does not set HasShownPortalConnectModal itself.
                if (!_Preferences.HasShownPortalConnectModal)
                {
                    if (requests.Any(r => r.IsUnderContract == true))
                    {
                        await ExecuteLoadPortalConnectionModal();
                    }
                }
            }
            catch (Exception ex)
            {
                _Logger.Error("Failed to retrieve offer requests", ex);
            }
            finally
            {
                SetBusyFlag(false);
            }
        }

        private async Task ExecuteLoadPortalConnectionModal()
        {
            // Resolves the page bound to PortalConnectionModalViewModel and casts it, so that page
            // must be a PortalConnectionModalPage.
            PortalConnectionModalPage modalView = (PortalConnectionModalPage)FreshViewModelResolver.ResolveViewModel<PortalConnectionModalViewModel>();
            await _PopupService.ShowPopup(modalView);
        }

        #endregion
    }
}
