/*
 * Drives a map-based listing search screen: map camera idles, place-search picks, filter changes
 * and saved-search messages each lead to GetListingsAsync, which asks the listings repository for
 * results inside a filter boundary. On success the results flow into CreatePinCollectionAsync,
 * which builds sorted list rows and map pins off the calling thread and diffs the new pins against
 * the shown ones. Stale pins are removed in one pass and new ones are queued in _pendingPins,
 * which a 20 ms timer drains five at a time. The volatile _isMapUpdateProcessing flag drops any
 * search started while another is running. Init must run after construction to load the saved
 * sort, location permission and starting bounds.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Reactive.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using AsyncAwaitBestPractices;
using AsyncAwaitBestPractices.MVVM;
using CustomerApp.Common.Extensions;
using CustomerApp.Common.Interfaces;
using CustomerApp.Common.Models;
using CustomerApp.Common.Models.Enums;
using CustomerApp.Common.Models.Listings;
using CustomerApp.Common.Places;
using CustomerApp.Helpers;
using FormsToolkit;
using MvvmHelpers;
using Plugin.Geolocator.Abstractions;
using Xamanimation;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using Xamarin.Forms.Xaml;
using Device = Xamarin.Forms.Device;
using Position = Xamarin.Forms.GoogleMaps.Position;
using Timer = System.Timers.Timer;

namespace CustomerApp.ViewModels
{
    /// <summary>
    /// Almost every public property follows one pattern: the setter returns early when the new
    /// value equals the stored one, otherwise stores it and raises a change for its own name, so
    /// bindings hear only real changes.
    /// </summary>
    public class SearchViewModel : BaseViewModel
    {
        private readonly IFavorites _FavoritesRepository;
        private readonly IFilterRepository _FilterRepository;
        private readonly IListingsSearchRequestRepository _ListingsSearchRequestRepository;
        private readonly ICrossPermissions _Permissions;
        /// <summary>
        /// Created with a 20 ms interval but not started in the constructor; only
        /// CreatePinCollectionAsync starts it, and the Elapsed handler restarts it while queued
        /// pins remain.
        /// </summary>
        private readonly Timer _pinProcessTimer;

        /// <summary>
        /// Filled by CreatePinCollectionAsync with pins that the diff finds missing from Pins, and
        /// drained by _pinProcessTimer_Elapsed; it is cleared at the start of every
        /// CreatePinCollectionAsync so pins queued for an older result never land after a newer
        /// diff.
        /// </summary>
        private readonly Queue<Pin> _pendingPins = new Queue<Pin>();
        private readonly IPlaces _PlacesService;
        private readonly IPlatformHelpers _PlatformHelpers;
        private MapSpan _centerRegion;
        /// <summary>
        /// True for the whole run of GetListingsAsync; a call that arrives while it is set returns
        /// at once, so that request is dropped, not queued.
        /// </summary>
        private volatile bool _isMapUpdateProcessing;
        private AutoCompletePrediction _PredictionSelected;
        private ListingViewViewModel _selectedListViewItem;
        private IAsyncCommand _ShowAccountOverviewModalPageCommand;
        private ICommand backGroundTappedCommand;
        private IAsyncCommand<CameraIdledEventArgs> cameraIdledCommand;
        private IAsyncCommand cameraMovedGetMarkersCommand;
        private CameraPosition cameraPosition;
        private ICommand changeSortCommand;
        private ICommand clearSearchBarCommand;
        private ICommand clearSelectedSearch;
        private MapSpan currentMapSpan;
        /// <summary>
        /// Starting sort and label; Init replaces both with the sort saved in preferences.
        /// </summary>
        private SortBy currentSort = SortBy.Distance;
        private string currentSortLabel = "Nearby";

        /// <summary>
        /// True until the first camera idle is handled, and set back to true by ResetMapIdledEvents
        /// so the next idle searches without the throttle or the bounds check.
        /// </summary>
        private bool firstMapLaunchIdle = true;
        private ICommand directionsCommand;
        private string filtersChanged;
        private Boundary initialBounds;

        private bool isMapUpdating;

        /// <summary>
        /// UTC time written after an idle-driven search finishes; ExecuteCameraIdledCommandAsync
        /// ignores idles less than one second after it.
        /// </summary>
        private DateTime lastIdle = DateTime.UtcNow;
        private ObservableRangeCollection<ListingViewViewModel> listingCollection = new ObservableRangeCollection<ListingViewViewModel>();
        private IEnumerable<ListingSummary> listings;
        private string listingsAvailable;
        private ObservableCollection<Pin> pins = new ObservableCollection<Pin>();
        private List<AutoCompletePrediction> predictions = new List<AutoCompletePrediction>();
        private IAsyncCommand<PinClickedEventArgs> pinClickedCommand;
        private Position currentUserPosition;
        private double currentZoomLevel;

        private double previousZoomLevel;

        private MapSpan prevMapSpan;
        private MapRegion region;
        private ObservableRangeCollection<ListingViewViewModel> scrollerListings = new ObservableRangeCollection<ListingViewViewModel>();
        private bool scrollerVisible;
        private string searchBarText;
        private AsyncCommand<ListingViewViewModel> seeDetailsCommand;
        private IAsyncCommand<ListingViewViewModel> selectedListViewItemTapped;
        private Pin selectedPin;
        private string selectedSearchPlaceName;
        private bool showListingsList;
        private ICommand showListingsListTapped;

        private bool showMapNoListings;
        private bool showUserLocationOnMap;
        private string updateStatus = "Searching...";

        /// <summary>
        /// Every dependency is required: a null argument throws ArgumentNullException before any
        /// command or subscription is set up.
        /// </summary>
        public SearchViewModel(
            IListingsSearchRequestRepository listingsSearchRepo, 
            IFavorites favoritesRepository, 
            ICrossPermissions permissions,
            IFilterRepository filterRepository,
            IPlaces placesService,
            IPlatformHelpers platformHelpers) 
        {
            _ListingsSearchRequestRepository = listingsSearchRepo ?? throw new ArgumentNullException(nameof(listingsSearchRepo));
            _FavoritesRepository = favoritesRepository ?? throw new ArgumentNullException(nameof(favoritesRepository));
            _Permissions = permissions ?? throw new ArgumentNullException(nameof(permissions));
            _FilterRepository = filterRepository ?? throw new ArgumentNullException(nameof(filterRepository));
            _PlacesService = placesService ?? throw new ArgumentNullException(nameof(placesService));
            _PlatformHelpers = platformHelpers ?? throw new ArgumentNullException(nameof(platformHelpers));
            CameraMovedGetMarkersCommand =
                new AsyncCommand(ExecuteCameraMovedGetMarkersCommandAsync);
            CameraIdledCommand = new AsyncCommand<CameraIdledEventArgs>(ExecuteCameraIdledCommandAsync);
            PinClickedCommand = new AsyncCommand<PinClickedEventArgs>(ExecutePinClickedCommandAsync);
            BackGroundTappedCommand = new Command(DismissHorizontalListingScroller);
            // ExecuteSeeDetailsAsync is called with its default fromScroller of true, so this
            // command always hides and empties the horizontal scroller before navigating.
            SeeDetailsCommand = new AsyncCommand<ListingViewViewModel>(async l => await ExecuteSeeDetailsAsync(l));
            ClearSearchBarCommand = new Command(() => { SearchBarText = null; });
            // Every filter change published by the repository reaches FiltersRepo_FiltersChanged,
            // which clears pins and starts a new search.
            _FilterRepository.FiltersChanged += FiltersRepo_FiltersChanged;
            // Unlike SeeDetailsCommand, this path navigates without touching the scroller and
            // without catching navigation errors.
            SelectedListViewItemTapped = new AsyncCommand<ListingViewViewModel>(async item => await _NavigationService.GoToPage<DispositionDetailsViewModel>(item.Id, false));
            ShowListingsListTapped = new Command(async () => await ExecuteShowListingsListCommand());
            ChangeSortCommand = new Command(async () => await ExecuteChangeSortCommand());
            ClearSelectedSearch = new Command(HandleSelectedSearchItemReset);
            DirectionsCommand = new Command<object>(async s => await ExecuteDirectionsCommand(s));

            SetupMessaging();
            // The Elapsed handler stops the timer as its first step, so even with the timer's
            // default auto-reset each start yields a single batch.
            _pinProcessTimer = new Timer
            {
                Interval = 20
            };
            _pinProcessTimer.Elapsed += _pinProcessTimer_Elapsed;
        }

        public ICommand BackGroundTappedCommand
        {
            get => backGroundTappedCommand;
            set
            {
                if (Equals(backGroundTappedCommand, value)) return;
                backGroundTappedCommand = value;
                RaisePropertyChanged(nameof(BackGroundTappedCommand));
            }
        }

        public IAsyncCommand<CameraIdledEventArgs> CameraIdledCommand
        {
            get => cameraIdledCommand;
            set
            {
                if (Equals(CameraIdledCommand, value)) return;
                cameraIdledCommand = value;
                RaisePropertyChanged(nameof(CameraIdledCommand));
            }
        }

        public IAsyncCommand CameraMovedGetMarkersCommand
        {
            get => cameraMovedGetMarkersCommand;
            set
            {
                if (Equals(cameraMovedGetMarkersCommand, value)) return;
                cameraMovedGetMarkersCommand = value;
                RaisePropertyChanged(nameof(CameraMovedGetMarkersCommand));
            }
        }

        public CameraPosition CameraPosition
        {
            get => cameraPosition;
            set
            {
                if (Equals(cameraPosition, value)) return;
                cameraPosition = value;
                RaisePropertyChanged(nameof(CameraPosition));
            }
        }

        /// <summary>
        /// MapIsVisible depends on this value, but this setter raises no change for it; callers
        /// that need it refreshed raise it themselves, as ExecuteShowListingsListCommand does.
        /// </summary>
        public MapSpan CenterRegion
        {
            get => _centerRegion;
            set
            {
                if (_centerRegion != value)
                {
                    _centerRegion = value;
                    RaisePropertyChanged(nameof(CenterRegion));
                }
            }
        }

        public ICommand ChangeSortCommand
        {
            get => changeSortCommand;
            set
            {
                if (Equals(changeSortCommand, value)) return;
                changeSortCommand = value;
                RaisePropertyChanged(nameof(ChangeSortCommand));
            }
        }

        /// <summary>
        /// On iOS the entry's own clear button is never shown; on other platforms it shows while
        /// editing.
        /// </summary>
        public ClearButtonVisibility ClearButtonVisibility => Device.RuntimePlatform == Device.iOS
            ? ClearButtonVisibility.Never
            : ClearButtonVisibility.WhileEditing;

        public ICommand ClearSearchBarCommand
        {
            get => clearSearchBarCommand;
            set
            {
                if (Equals(clearSearchBarCommand, value)) return;
                clearSearchBarCommand = value;
                RaisePropertyChanged(nameof(ClearSearchBarCommand));
            }
        }

        public ICommand ClearSelectedSearch
        {
            get => clearSelectedSearch;
            set
            {
                if (Equals(clearSelectedSearch, value)) return;
                clearSelectedSearch = value;
                RaisePropertyChanged(nameof(ClearSelectedSearch));
            }
        }

        public MapSpan CurrentMapSpan
        {
            get => currentMapSpan;
            set
            {
                if (currentMapSpan == value) return;
                currentMapSpan = value;
                RaisePropertyChanged(nameof(CurrentMapSpan));
            }
        }

        public SortBy CurrentSort
        {
            get => currentSort;
            set
            {
                if (currentSort == value) return;
                currentSort = value;
                RaisePropertyChanged(nameof(CurrentSort));
            }
        }

        public string CurrentSortLabel
        {
            get => currentSortLabel;
            set
            {
                if (string.Equals(currentSortLabel, value, StringComparison.Ordinal)) return;
                currentSortLabel = value;
                RaisePropertyChanged(nameof(CurrentSortLabel));
            }
        }

        public Position CurrentUserPosition
        {
            get => currentUserPosition;
            set
            {
                if (currentUserPosition == value) return;
                currentUserPosition = value;
                RaisePropertyChanged(nameof(CurrentUserPosition));
            }
        }

        /// <summary>
        /// ShowDots is computed from this value, so its change is raised here as well.
        /// </summary>
        public double CurrentZoomLevel
        {
            get => currentZoomLevel;
            set
            {
                if (currentZoomLevel == value) return;
                currentZoomLevel = value;
                RaisePropertyChanged("ShowDots");
                RaisePropertyChanged(nameof(CurrentZoomLevel));
            }
        }

        /// <summary>
        /// A new settings object is built on every read; the my-location button follows
        /// ShowUserLocationOnMap, whose setter raises this property so the map picks up the new
        /// instance.
        /// </summary>
        public UiSettings DefaultUiSettings => new UiSettings
        {
            CompassEnabled = true,
            MapToolbarEnabled = true,
            MyLocationButtonEnabled = ShowUserLocationOnMap,
            RotateGesturesEnabled = true,
            ScrollGesturesEnabled = true,
            ZoomControlsEnabled = true,
            ZoomGesturesEnabled = true
        };

        public ICommand DirectionsCommand
        {
            get => directionsCommand;
            set
            {
                if (Equals(directionsCommand, value)) return;
                directionsCommand = value;
                RaisePropertyChanged(nameof(DirectionsCommand));
            }
        }

        public string FiltersChanged
        {
            get => filtersChanged;
            set
            {
                if (string.Equals(filtersChanged, value, StringComparison.Ordinal)) return;
                filtersChanged = value;
                RaisePropertyChanged(nameof(FiltersChanged));
            }
        }

        public bool FirstMapLaunchIdle
        {
            get => firstMapLaunchIdle;
            set
            {
                if (firstMapLaunchIdle == value) return;
                firstMapLaunchIdle = value;
                RaisePropertyChanged(nameof(FirstMapLaunchIdle));
            }
        }

        public string GooglePlacesApiKey => ApiHelper.GooglePlacesApiKey;

        public Boundary InitialBounds
        {
            get => initialBounds;
            set
            {
                if (Equals(initialBounds, value)) return;
                initialBounds = value;
                RaisePropertyChanged(nameof(InitialBounds));
            }
        }
        public bool IsMapUpdating
        {
            get => isMapUpdating;
            set
            {
                if (isMapUpdating == value) return;
                isMapUpdating = value;
                RaisePropertyChanged(nameof(IsMapUpdating));
            }
        }
        /// <summary>
        /// False for both null and empty text, so the iOS null and the Android empty string
        /// normalized in SearchBarText both hide the button.
        /// </summary>
        public bool IsSearchClearButtonVisible => !string.IsNullOrEmpty(SearchBarText);

        public DateTime LastIdle
        {
            get => lastIdle;
            set
            {
                if (DateTime.Equals(lastIdle, value)) return;
                lastIdle = value;
                RaisePropertyChanged(nameof(LastIdle));
            }
        }

        public ObservableRangeCollection<ListingViewViewModel> ListingCollection
        {
            get => listingCollection;
            set
            {
                if (Equals(ListingCollection, value)) return;
                listingCollection = value;
                RaisePropertyChanged(nameof(ListingCollection));
            }
        }

        public IEnumerable<ListingSummary> Listings
        {
            get => listings;
            set
            {
                if (Equals(Listings, value)) return;
                listings = value;
                RaisePropertyChanged(nameof(Listings));
            }
        }

        public string ListingsAvailable
        {
            get => listingsAvailable;
            set
            {
                if (string.Equals(listingsAvailable, value, StringComparison.Ordinal)) return;
                listingsAvailable = value;
                RaisePropertyChanged(nameof(ListingsAvailable));
            }
        }

        /// <summary>
        /// The map shows only when a center region exists and the list view is off;
        /// HandleSelectedSearchItemReset setting CenterRegion to null therefore also hides the map.
        /// </summary>
        public bool MapIsVisible => CenterRegion != null && !ShowListingsList;

        public IAsyncCommand<PinClickedEventArgs> PinClickedCommand
        {
            get => pinClickedCommand;
            set
            {
                if (Equals(PinClickedCommand, value)) return;
                pinClickedCommand = value;
                RaisePropertyChanged(nameof(PinClickedCommand));
            }
        }

        public ObservableCollection<Pin> Pins
        {
            get => pins;
            set
            {
                if (Equals(Pins, value)) return;
                pins = value;
                RaisePropertyChanged(nameof(Pins));
            }
        }

        public List<AutoCompletePrediction> Predictions
        {
            get => predictions;
            set
            {
                if (Equals(Predictions, value)) return;
                predictions = value;
                RaisePropertyChanged(nameof(Predictions));
            }
        }

        /// <summary>
        /// Setting a prediction runs the whole place search: it looks up the place, picks a map
        /// span, writes city or zip into the filters and starts a listings search.
        /// </summary>
        public AutoCompletePrediction PredictionSelected
        {
            get => _PredictionSelected;
            set
            {
                if (Equals(_PredictionSelected, value)) return;

                _PredictionSelected = value;
                RaisePropertyChanged(nameof(PredictionSelected));

                // A null selection only clears the value; no lookup or search runs.
                if (_PredictionSelected == null) return;

                var prediction = _PredictionSelected;
                // The backing field is reset right after the change is raised, without another
                // notification, so picking the same prediction again still passes the equality
                // check.
                _PredictionSelected = null;

                // Task.Run with GetResult makes the setter wait synchronously for the place
                // lookup; a null place ends the setter with the filters unchanged.
                var place = Task.Run(async () => await _PlacesService.GetPlace(prediction.Place_ID, GooglePlacesApiKey))
                    .GetAwaiter().GetResult();
                if (place == null)
                {
                    return;
                }

                // Logs the place types joined by commas, or an empty string when the list is
                // empty.
                _Logger.Log("SearchBarQuery", new Dictionary<string, string>() {
                    { "queryType", string.Join(",", place.Types.HasAny() ? place.Types : new List<string>())}
                });

                // GetPlaceType checks zip first, then city, address and point of interest, so a
                // place typed both postal_code and locality counts as ZIP.
                var placeType = GetPlaceType(place.Types);

                // Without both coordinates nothing else happens: the filters, map and search bar
                // text stay as they were.
                if (place.Latitude == null || place.Longitude == null) return;

                // Zip and city places get a 2 mile radius around their point, every other type 0.5
                // miles; e.g. a premise result gets a 0.5 mile span.
                var mapRegionMiles = placeType == PlaceType.CITY || placeType == PlaceType.ZIP ? 2 : 0.5;
                var lat = place.Latitude.Value;
                var lon = place.Longitude.Value;
                var region = MapSpan.FromCenterAndRadius(new Position(lat, lon).ToGeolocatorPosition().ToGoogleMapsPosition(),
                    Distance.FromMiles(mapRegionMiles));
                // The place's own viewport replaces the radius span only when all four corner
                // values are non-zero; if any one is exactly 0 the radius span is kept.
                if (place.NorthEast.Latitude != 0 && place.NorthEast.Longitude != 0 && place.SouthWest.Latitude != 0 && place.SouthWest.Longitude != 0)
                {
                    region = MapSpan.FromBounds(new Bounds(place.SouthWest, place.NorthEast));
                }
                var newBounds = region.CalculateBoundingCoordinates();
                var currentFilters = _FilterRepository.GetFilters();

                // A zip result stores its name as ZipCode and clears City; a city result does the
                // reverse; any other type clears both.
                if (placeType == PlaceType.ZIP)
                {
                    currentFilters.ZipCode = place.Name;
                }
                else
                {
                    currentFilters.ZipCode = null;
                }
                if (placeType == PlaceType.CITY)
                {
                    currentFilters.City = place.Name;
                }
                else
                {
                    currentFilters.City = null;
                }

                // Zip and city searches keep their text in the bar; for addresses and other places
                // the bar is cleared.
                if (placeType != PlaceType.ZIP && placeType != PlaceType.CITY)
                {
                    SearchBarText = null;
                }

                CenterRegion = region;
                // The filters carry the place's area, so the search they start covers it.
                currentFilters.Boundary = newBounds;
                _FilterRepository.SetFilters(currentFilters, true, false);
                // The search is not awaited, so the setter returns before listings arrive; if
                // another GetListingsAsync is still running this one returns at once.
                SetNewSearchBounds(newBounds).FireAndForget();
                // Reads the filters just saved so the chosen city or zip name is shown, or the old
                // name is cleared for other place types.
                HandlePlacesSearchFilters();
            }
        }

        public double PreviousZoomLevel
        {
            get => previousZoomLevel;
            set
            {
                if (previousZoomLevel == value) return;
                previousZoomLevel = value;
                RaisePropertyChanged(nameof(PreviousZoomLevel));
            }
        }

        public MapSpan PrevMapSpan
        {
            get => prevMapSpan;
            set
            {
                if (prevMapSpan == value) return;
                prevMapSpan = value;
                RaisePropertyChanged(nameof(PrevMapSpan));
            }
        }

        public MapRegion Region
        {
            get => region;
            set
            {
                if (Equals(region, value)) return;
                region = value;
                RaisePropertyChanged(nameof(Region));
            }
        }

        public ObservableRangeCollection<ListingViewViewModel> ScrollerListings
        {
            get => scrollerListings;
            set
            {
                if (Equals(ScrollerListings, value)) return;
                scrollerListings = value;
                RaisePropertyChanged(nameof(ScrollerListings));
            }
        }

        public bool ScrollerVisible
        {
            get => scrollerVisible;
            set
            {
                if (scrollerVisible == value) return;
                scrollerVisible = value;
                RaisePropertyChanged(nameof(ScrollerVisible));
            }
        }

        public Components SearchBarPlaceComponents => new Components("country:us");

        /// <summary>
        /// Null and empty input are stored as null on iOS and as an empty string elsewhere, so each
        /// platform always sees one form for no text.
        /// </summary>
        public string SearchBarText
        {
            get => _SearchBarText;
            set
            {
                if (string.Equals(SearchBarText, value, StringComparison.Ordinal)) return;
                if (string.IsNullOrEmpty(value))
                {
                    _SearchBarText = Device.RuntimePlatform == Device.iOS ? null : string.Empty;
                }
                else
                {
                    _SearchBarText = value;
                }

                // Raised here as well as in _SearchBarText so listeners hear a change even when
                // normalization stores what was already there, e.g. setting null over an empty
                // string on Android.
                RaisePropertyChanged(nameof(IsSearchClearButtonVisible));
                RaisePropertyChanged(nameof(SearchBarText));
            }
        }

        public AsyncCommand<ListingViewViewModel> SeeDetailsCommand
        {
            get => seeDetailsCommand;
            set
            {
                if (Equals(SeeDetailsCommand, value)) return;
                seeDetailsCommand = value;
                RaisePropertyChanged(nameof(SeeDetailsCommand));
            }
        }

        /// <summary>
        /// Works as a tap trigger: a non-null item runs SelectedListViewItemTapped and then the
        /// setter resets itself to null, which raises a change and stops at the null check, so the
        /// list shows no selection and the same row can be tapped again.
        /// </summary>
        public ListingViewViewModel SelectedListViewItem
        {
            get => _selectedListViewItem;
            set
            {
                if (Equals(_selectedListViewItem, value)) return;

                _selectedListViewItem = value;
                RaisePropertyChanged(nameof(SelectedListViewItem));

                if (_selectedListViewItem == null) return;

                SelectedListViewItemTapped.Execute(_selectedListViewItem);
                SelectedListViewItem = null;
            }
        }

        public IAsyncCommand<ListingViewViewModel> SelectedListViewItemTapped
        {
            get => selectedListViewItemTapped;
            set
            {
                if (Equals(SelectedListViewItemTapped, value)) return;
                selectedListViewItemTapped = value;
                RaisePropertyChanged(nameof(SelectedListViewItemTapped));
            }
        }

        public Pin SelectedPin
        {
            get => selectedPin;
            set
            {
                if (selectedPin == value) return;
                selectedPin = value;
                RaisePropertyChanged(nameof(SelectedPin));
            }
        }

        public string SelectedSearchPlaceName
        {
            get => selectedSearchPlaceName;
            set
            {
                if (string.Equals(selectedSearchPlaceName, value, StringComparison.Ordinal)) return;
                selectedSearchPlaceName = value;
                RaisePropertyChanged(nameof(SelectedSearchPlaceName));
            }
        }

        public bool ShouldShowDefaultAvatar => string.IsNullOrEmpty(UserName);

        /// <summary>
        /// At zoom 13.5 or below pins are built as dots, above it as price labels; e.g. 13.5 gives
        /// dots and 14 gives labels. GetPinsForListingsAsync reads it only when pins are built, so
        /// shown pins keep their style until the next search.
        /// </summary>
        public bool ShowDots => CurrentZoomLevel <= 13.5;

        /// <summary>
        /// Writes through _showListingsList, which already raises ShowListingsList and
        /// MapIsVisible; HandlePossibleNoListings runs after the field changes, so it sees the new
        /// visibility.
        /// </summary>
        public bool ShowListingsList
        {
            get => _showListingsList;
            set
            {
                if (ShowListingsList == value) return;

                _showListingsList = value;
                HandlePossibleNoListings();

                RaisePropertyChanged(nameof(ShowListingsList));
                RaisePropertyChanged(nameof(MapIsVisible));
            }
        }

        public ICommand ShowListingsListTapped
        {
            get => showListingsListTapped;
            set
            {
                if (Equals(showListingsListTapped, value)) return;
                showListingsListTapped = value;
                RaisePropertyChanged(nameof(ShowListingsListTapped));
            }
        }

        public bool ShowMapNoListings
        {
            get => showMapNoListings;
            set
            {
                if (showMapNoListings == value) return;
                showMapNoListings = value;
                RaisePropertyChanged(nameof(ShowMapNoListings));
            }
        }

        public bool ShowUserLocationOnMap
        {
            get => showUserLocationOnMap;
            set
            {
                if (showUserLocationOnMap == value) return;
                showUserLocationOnMap = value;
                RaisePropertyChanged(nameof(DefaultUiSettings));
                RaisePropertyChanged(nameof(ShowUserLocationOnMap));
            }
        }
        public string UpdateStatus
        {
            get => updateStatus;
            set
            {
                if (string.Equals(updateStatus, value, StringComparison.Ordinal)) return;
                updateStatus = value;
                RaisePropertyChanged(nameof(UpdateStatus));
            }
        }

        /// <summary>
        /// Backing property for SearchBarText; it also raises the public name and the clear-button
        /// visibility so both stay in step with the stored text.
        /// </summary>
        private string _SearchBarText
        {
            get => searchBarText;
            set
            {
                if (string.Equals(searchBarText, value, StringComparison.Ordinal)) return;
                searchBarText = value;
                RaisePropertyChanged(nameof(SearchBarText));
                RaisePropertyChanged(nameof(IsSearchClearButtonVisible));
                RaisePropertyChanged(nameof(_SearchBarText));
            }
        }

        /// <summary>
        /// Backing property for ShowListingsList that raises both list and map visibility whenever
        /// the stored flag flips.
        /// </summary>
        private bool _showListingsList
        {
            get => showListingsList;
            set
            {
                if (showListingsList == value) return;

                showListingsList = value;

                RaisePropertyChanged(nameof(ShowListingsList));
                RaisePropertyChanged(nameof(MapIsVisible));
                RaisePropertyChanged(nameof(_showListingsList));
            }
        }

        /// <summary>
        /// Order matters: the sort is read before any listings are sorted, and GetListingFilters
        /// sets InitialBounds and CenterRegion from the saved or position-based boundary. The saved
        /// sort must carry a DisplayAttribute, since its Name is read without a null check.
        /// </summary>
        public override void Init(object initData)
        {
            base.Init(initData);
            CurrentSort = _Preferences.SearchPageSortBy;
            CurrentSortLabel = _Preferences.SearchPageSortBy.GetAttribute<DisplayAttribute>().Name;

            // Waits synchronously for the permission check; the result drives the my-location
            // button through DefaultUiSettings.
            ShowUserLocationOnMap = Task.Run(async () =>
                    await _Permissions.HasGeolocationPermissionAsync())
                .ConfigureAwait(false)
                .GetAwaiter()
                .GetResult();

            // Shows the city or zip name already stored in the filters before any search runs.
            HandlePlacesSearchFilters();
            GetListingFilters();
            UpdateFilterBadge();
        }

        /// <summary>
        /// Turns one search result into list rows and map pins; any exception is logged and
        /// swallowed, leaving the previous pins and rows in place.
        /// </summary>
        public async Task CreatePinCollectionAsync(List<ListingSummary> currentListings)
        {
            try
            {
                // Stopping the timer and dropping queued pins first keeps pins from an earlier
                // diff from being added on top of this one.
                _pinProcessTimer.Stop();
                _pendingPins.Clear();

                // An empty result replaces both collections with new empty instances and returns
                // before any diff. A null list throws here and ends in the catch block.
                if (!currentListings.Any())
                {
                    Pins = new ObservableCollection<Pin>();
                    ListingCollection = new ObservableRangeCollection<ListingViewViewModel>();
                    return;
                }
                // Pins and ordered rows are both built inside Task.Run, and the collections are
                // changed only inside RunOnUi callbacks.
                var latestPins = await GetPinsForListingsAsync(currentListings).ConfigureAwait(false);
                var listings = await GetOrderedListingViewViewModelsAsync(currentListings, CurrentSort).ConfigureAwait(false);
                RunOnUi(() =>
                {
                    if (Device.RuntimePlatform == Device.iOS && Device.Idiom == TargetIdiom.Tablet && _DeviceInfo.GetVersion().Major == 12 && ListingCollection.Any())
                    {
                        // On this device and OS version a fresh collection is used instead of replacing the range in place.
                        ListingCollection = new ObservableRangeCollection<ListingViewViewModel>();
                    }
                    ListingCollection.ReplaceRange(listings);
                });
                // The diff runs against Pins as they stand now, which FiltersRepo_FiltersChanged
                // may have cleared through ClearMapPins.
                var pinResult = await GetMergedPinsAsync(latestPins).ConfigureAwait(false);
                // With no pins shown, GetMergedPinsAsync reports every new pin as added and none
                // as removed, so all of them are added in one pass without the timer.
                if (Pins.IsNullOrEmpty())
                {
                    // the first set of pins is added in one go
                    RunOnUi(() =>
                    {
                        foreach (var p in pinResult.AddedPins)
                            Pins.Add(p);
                    });
                }
                else
                {
                    // Otherwise stale pins go in one removal pass and new pins are queued; e.g. 12
                    // added pins are drained by the timer as 5, 5 and 2 at about 20 ms intervals.
                    await Task.Run(() =>
                    {
                        RunOnUi(() => {
                            // batch remove removedPins
                            foreach (var p in pinResult.RemovedPins)
                                Pins.Remove(p);
                        });

                        // queue the new pins to be added in batches by the timer
                        foreach (var p in pinResult.AddedPins)
                        {
                            _pendingPins.Enqueue(p);
                        }
                        _pinProcessTimer.Start();
                    });
                }
            }
            catch (Exception ex)
            {
                _Logger.Error("While Processing listings boom!", ex);
            }
        }

        /// <summary>
        /// Pins are cleared first, so the next CreatePinCollectionAsync sees an empty Pins and adds
        /// the whole result at once instead of diffing. The search runs on the thread pool without
        /// being awaited, while the place name and badge update right away.
        /// </summary>
        public void FiltersRepo_FiltersChanged(object sender, ListingsFilters filters)
        {
            ClearMapPins();
            HandlePlacesSearchFilters();
            Task.Run(async () => await GetListingsAsync(filters));
            UpdateFilterBadge();
        }

        /// <summary>
        /// A null listing sequence is logged and yields an empty list. The query returned otherwise
        /// is deferred, so the sort, the distance calls and the view model creation run when the
        /// caller enumerates it, not inside this task, and each enumeration creates new view
        /// models.
        /// </summary>
        public Task<IEnumerable<ListingViewViewModel>> GetOrderedListingViewViewModelsAsync(IEnumerable<ListingSummary> listings, SortBy? sortBy)
        {
            return Task.Run(() =>
            {
                if (listings == null)
                {
                    _Logger.Error("GetOrderedListingViewViewModelsAsync null Listings");
                    return new List<ListingViewViewModel>();
                }

                // The branch follows CurrentSort as read when the task runs; any sort not listed
                // here, including StartDate, keeps the repository's order.
                switch (CurrentSort)
                {
                    case SortBy.PriceDesc:
                        return listings.OrderByDescending(l => l.Price).Select(x => new ListingViewViewModel(_FavoritesRepository, _PlatformHelpers, x));
                    case SortBy.PriceAsc:
                        return listings.OrderBy(l => l.Price).Select(x => new ListingViewViewModel(_FavoritesRepository, _PlatformHelpers, x));
                    case SortBy.FootageDesc:
                        return listings.OrderByDescending(l => l.Footage).Select(x => new ListingViewViewModel(_FavoritesRepository, _PlatformHelpers, x));
                    case SortBy.Distance:
                        // Nearest first, ranked by _geolocationService.DistanceFromUser for each
                        // listing's coordinate.
                        return listings.OrderBy(l => _geolocationService.DistanceFromUser(new Plugin.Geolocator.Abstractions.Position(l.Coordinate.Latitude, l.Coordinate.Longitude)))
                            .Select(x => new ListingViewViewModel(_FavoritesRepository, _PlatformHelpers, x));
                    default:
                        return listings.Select(x => new ListingViewViewModel(_FavoritesRepository, _PlatformHelpers, x));
                }
            });
        }

        /// <summary>
        /// Takes up to five queued pins per tick; e.g. with 7 queued, the first tick adds 5 and
        /// restarts the timer, the second adds 2, finds the queue empty and leaves the timer
        /// stopped.
        /// </summary>
        private void _pinProcessTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // takes the timer off once the timer goes off
            _pinProcessTimer.Stop();
            // how many to take from pending pins
            int resultsPerQueue = Math.Min(_pendingPins.Count, 5);
            var toAdd = new List<Pin>();
            for (var i = 0; i < resultsPerQueue; i++)
            {
                var pin = _pendingPins.Dequeue();
                // to guarantee that the pins don't get cleared on change
                if (pin.Label == null)
                    pin.Label = " ";
                toAdd.Add(pin);
            }
            // The restart happens inside the UI callback after the adds, so the next batch is not
            // dequeued until this one has been posted.
            RunOnUi(() => {
                // Null entries are skipped rather than added.
                foreach (var p in toAdd)
                    if (p != null) Pins.Add(p);

                // start the timer up again till pending pins is empty
                if (_pendingPins.IsNotNullOrEmpty())
                {
                    _pinProcessTimer.Start();
                }
            });
        }

        /// <summary>
        /// Per axis, the north-east and south-west differences are summed before taking the
        /// absolute value, so equal and opposite corner moves cancel. E.g. previous NE/SW
        /// longitudes -80.0/-80.5 and new -79.9/-80.4 give -0.1 + -0.1 = -0.2, abs 0.2 &lt;= 0.2,
        /// counted as equal; a zoom that moves NE by +0.3 and SW by -0.3 sums to 0 and also counts
        /// as equal.
        /// </summary>
        private bool AreBoundsApproximatelyEqual(Boundary previousBoundary, Boundary newBoundary, double epsilon = 0.2)
        {
            var previousBoundaryNe = previousBoundary.NorthEast;
            var previousBoundarySw = previousBoundary.SouthWest;
            var newBoundaryNe = newBoundary.NorthEast;
            var newBoundarySw = newBoundary.SouthWest;
            var longitudeDelta = Math.Abs((previousBoundaryNe.Longitude - newBoundaryNe.Longitude)
                + (previousBoundarySw.Longitude - newBoundarySw.Longitude)) ;
            var latitudeDelta = Math.Abs((previousBoundaryNe.Latitude - newBoundaryNe.Latitude)
                + (previousBoundarySw.Latitude - newBoundarySw.Latitude));
            if (longitudeDelta <= epsilon && latitudeDelta <= epsilon)
                return true;
            else return false;
        }

        /// <summary>
        /// Tolerates a null Pins and raises Pins after clearing, all inside one UI callback.
        /// </summary>
        private void ClearMapPins()
        {
            RunOnUi(() =>
            {
                Pins?.Clear();
                RaisePropertyChanged(nameof(Pins));
            });
        }

        /// <summary>
        /// The explicit raise fires even when ScrollerVisible was already false, when the setter
        /// alone would stay silent.
        /// </summary>
        private void DismissHorizontalListingScroller()
        {
            ScrollerVisible = false;
            RaisePropertyChanged(nameof(ScrollerVisible));
        }

        private async Task ExecuteCameraIdledCommandAsync(CameraIdledEventArgs eventArgs)
        {
            // The first idle skips both the one-second throttle and the bounds check, and does not
            // stamp LastIdle. When the map is visible, CurrentMapSpan is taken from the visible
            // region so the first search covers what is on screen.
            if (FirstMapLaunchIdle)
            {
                FirstMapLaunchIdle = false;

                if (MapIsVisible)
                {
                    var toFirstSearchBounds = new Bounds(Region.NearLeft, Region.FarRight);
                    CurrentMapSpan = MapSpan.FromBounds(toFirstSearchBounds);
                }

                await CameraMovedGetMarkersCommand.ExecuteAsync();
                return;
            }

            // Throttle: e.g. with LastIdle at 10:00:00.0, an idle at 10:00:00.8 is ignored and one
            // at 10:00:01.2 goes on.
            if (LastIdle.AddSeconds(1) > DateTime.UtcNow) return;

            var bounds = new Bounds(Region.NearLeft, Region.FarRight);

            // The search is skipped only when the bounds are within 0.2 and the zoom moved less
            // than 2; e.g. from zoom 12 to 13.5 (diff 1.5) with similar bounds nothing happens,
            // while 12 to 14 (diff 2) searches.
            var zoomDiff = Math.Abs(CurrentZoomLevel - eventArgs.Position.Zoom);

            if (AreBoundsApproximatelyEqual(CurrentMapSpan.CalculateBoundingCoordinates(), MapSpan.FromBounds(bounds).CalculateBoundingCoordinates(), 0.2) && zoomDiff <2)
                return;

            CurrentZoomLevel = eventArgs.Position.Zoom;
            // The old span is saved before it is replaced; ExecuteShowListingsListCommand uses
            // PrevMapSpan to restore a null CenterRegion.
            PrevMapSpan = CurrentMapSpan;
            CurrentMapSpan = MapSpan.FromBounds(bounds);

            // save bounds for preinitialization on next startup
            _Preferences.CurrentPosition = eventArgs.Position.Target.ToGeolocatorPosition();
            _Preferences.CurrentBounds = bounds;

            await CameraMovedGetMarkersCommand.ExecuteAsync();

            // Stamped after the search is awaited, so the one-second window counts from when the
            // search ends, not when the idle arrived.
            LastIdle = DateTime.UtcNow;
        }

        /// <summary>
        /// Errors from building the boundary or searching are logged and swallowed so the command's
        /// task never faults.
        /// </summary>
        private async Task ExecuteCameraMovedGetMarkersCommandAsync()
        {
            try
            {
                await SetNewSearchBoundsFromMapCenter();
            }
            catch (Exception ex)
            {
                _Logger.Error("Camera moved error", ex);
            }
        }

        /// <summary>
        /// MinReserve is never offered. Every other SortBy value is shown once (the enum's other
        /// names share its values) and needs a DisplayAttribute name, and the chosen name is mapped
        /// back by matching that name.
        /// </summary>
        private async Task ExecuteChangeSortCommand()
        {
            var sortArray = Enum.GetValues(typeof(SortBy))
                                                           .Cast<SortBy>()
                                                           .Distinct()
                                                           .Where(v =>  v != SortBy.MinReserve)
                                                           .Select(v => v.GetAttribute<DisplayAttribute>().Name)
                                                           .ToArray();

            // Any result other than the literal text "Cancel" is treated as a chosen sort name.
            var result = await CoreMethods.DisplayActionSheet("Sort by:", "Cancel", null, sortArray);

            if (result != "Cancel")
            {
                // Maps the chosen name back to a value by reading the DisplayAttribute on each
                // public static field of SortBy, i.e. each enum member.
                var sorts = (typeof(SortBy)
                    .GetFields(BindingFlags.Public | BindingFlags.Static)
                    .Select(f => new
                {
                    f,
                    attribute = Attribute.GetCustomAttribute(f, typeof(DisplayAttribute)) as DisplayAttribute
                }).Where(a => a.attribute != null && a.attribute.Name == result)
                .Select(a =>  (SortBy)a.f.GetValue(null)));
                // A name that matches no member falls back to StartDate, while the label still
                // takes the returned text.
                CurrentSortLabel = result;
                var sortList = sorts.ToList();
                CurrentSort = sortList.Any()? sortList.First():  SortBy.StartDate;

                // Saved so Init restores this sort on the next start.
                _Preferences.SearchPageSortBy = CurrentSort;

                // Re-sorts the listings already loaded with no new search; a null Listings yields
                // an empty list through GetOrderedListingViewViewModelsAsync.
                var listingViewModels = await GetOrderedListingViewViewModelsAsync(Listings, CurrentSort);
                ListingCollection.ReplaceRange(listingViewModels);
            }
        }

        /// <summary>
        /// Only a ListingViewViewModel argument does anything; it becomes a comma-separated address
        /// with state and zip joined by a space, URL-encoded, and passed to OpenInMaps. Failures
        /// are logged, not rethrown.
        /// </summary>
        private async Task ExecuteDirectionsCommand(object summary)
        {
            try
            {
                if (summary is ListingViewViewModel listingViewModel)
                {
                    var address = listingViewModel.Address + ", " +
                            listingViewModel.City + ", " +
                            listingViewModel.State + " " +
                            listingViewModel.Zipcode;

                    _Logger.Log("ListingDirectionsTapped");
                    await _PlatformHelpers.OpenInMaps(WebUtility.UrlEncode(address));
                }
            }
            catch (Exception ex)
            {
                _Logger.Error("ExecuteDirectionsCommand failed to fetch directions", ex);
            }
        }

        private async Task ExecutePinClickedCommandAsync(PinClickedEventArgs args)
        {
            try
            {
                // Marked handled before the lookup, so it stays marked even when no listing is
                // found.
                args.Handled = true;
                // Looks the listing up by the pin's address, or by null when the event has no pin;
                // a null result leaves the scroller as it was.
                var result = await Task.Run(() =>  // Get them off the UI thread
                    _ListingsSearchRequestRepository.GetListingByAddress(args.Pin?.Address)).ConfigureAwait(false);
                if (result == null) return;

                // The scroller always holds exactly one listing: the tapped one replaces whatever
                // was there.
                RunOnUi(() => {
                    var listing = new ListingViewViewModel(_FavoritesRepository, _PlatformHelpers, result);
                    ScrollerListings.Clear();
                    ScrollerListings.Add(listing);
                    RaisePropertyChanged(nameof(ScrollerListings));
                    ScrollerVisible = true;
                });
            }
            catch (Exception ex)
            {
                _Logger.Error("Listings Error", ex);
            }
        }

        private async Task ExecuteSeeDetailsAsync(ListingViewViewModel summary, bool fromScroller = true)
        {
            // A null summary is ignored before the scroller is touched.
            if (summary == null) return;

            var vm = summary;

            // From the scroller, it is hidden and emptied before navigation, so it is gone even if
            // navigation fails.
            if (fromScroller)
            {
                ScrollerVisible = false;
                ScrollerListings.ReplaceRange(new List<ListingViewViewModel>());
            }

            try
            {
                await _NavigationService.GoToPage<DispositionDetailsViewModel>(vm.Id, false);
            }
            catch (Exception e)
            {
                _Logger.Error("Executing See Details Fails", e);
            }
        }

        private async Task ExecuteShowListingsListCommand()
        {
            // Task.Delay(0) completes at once; the rest runs on the calling context.
            await Task.Delay(0);

            ShowListingsList = !ShowListingsList;

            HandlePossibleNoListings();

            // A null CenterRegion, as left by HandleSelectedSearchItemReset, is restored from
            // PrevMapSpan and MapIsVisible raised, since the CenterRegion setter does not raise
            // it.
            if (CenterRegion == null)
            {
                CenterRegion = PrevMapSpan;
                RaisePropertyChanged(nameof(MapIsVisible));
            }
        }

        /// <summary>
        /// Requires CurrentMapSpan to be set; it converts that span with ToCustomBounds into a
        /// filter Boundary of two corner coordinates.
        /// </summary>
        private Boundary GetFilterBoundaryFromCurrentMapSpan()
        {
            var realBounds = CurrentMapSpan.ToCustomBounds();
            return new Boundary
            {
                NorthEast = new Coordinate(realBounds.NorthEast.Latitude, realBounds.NorthEast.Longitude),
                SouthWest = new Coordinate(realBounds.SouthWest.Latitude, realBounds.SouthWest.Longitude)
            };
        }

        /// <summary>
        /// When the filters carry no boundary, one is derived from the repository's stored position
        /// and written onto the filter object; no SetFilters call follows here. The map is then
        /// centered on that boundary, and any error is logged instead of thrown.
        /// </summary>
        private void GetListingFilters(ListingsFilters listingsFilters = null)
        {
            try
            {
                var userFilters = listingsFilters ?? _FilterRepository.GetFilters();
                
                if (userFilters.Boundary == null)
                {
                    var position = _FilterRepository.GetPosition();
                    var newFilterBoundary = _FilterRepository.UpdateFilterBoundsByPosition(position);
                    userFilters.Boundary = newFilterBoundary;
                }

                InitialBounds = userFilters.Boundary;
                CenterRegion = MapSpan.FromBounds(InitialBounds.ToBounds());
            }
            catch (Exception ex)
            {
                _Logger.Error("Unable to get markers", ex);
            }
        }

        /// <summary>
        /// Runs one search for the given filters and publishes Listings, the total count and the
        /// pins; a call made while another is running returns at once, and its filters are not
        /// retried.
        /// </summary>
        private async Task GetListingsAsync(ListingsFilters filters)
        {
            if(_isMapUpdateProcessing)
            {
                return;
            }

            try
            {
                _isMapUpdateProcessing = true;
                IsMapUpdating = true;
                UpdateStatus = "Searching...";
                // A false result means the request did not succeed; the unexpected-API-error
                // handler is then asked to show a dialog.
                var didGetListings = await Task.Run(async () => await _ListingsSearchRequestRepository.GetListings(filters, CancellationToken.None));
                if (didGetListings)
                {
                    // After success the results are read from the repository's Listings and
                    // Response properties, not from the call's return value.
                    Listings = _ListingsSearchRequestRepository.Listings;
                    // The total is intentionally formatted with the invariant culture.
                    ListingsAvailable = string.Format(CultureInfo.InvariantCulture, "{0:n0}", _ListingsSearchRequestRepository.Response.TotalDispositions);
                    await CreatePinCollectionAsync(Listings.ToList());
                }
                else
                {
                    await HandleUnexpectedApiError(showDialog: true);
                }
            }
            catch (Exception ex)
            {
                _Logger.Error("Error occured while getting listings", ex);
            }
            finally
            {
                // Both flags are cleared whether the search succeeded, failed or threw, so a
                // failure never blocks later searches; the no-listings overlay is then rechecked.
                IsMapUpdating = false;
                _isMapUpdateProcessing = false;
                HandlePossibleNoListings();
            }
        }

        /// <summary>
        /// Set difference under PinComparer: e.g. shown {A,B,C} and new {B,C,D} give removed {A}
        /// and added {D}. B and C keep their shown instances, and the new copies are discarded.
        /// </summary>
        private Task<PinResult> GetMergedPinsAsync(ObservableCollection<Pin> newListingPins)
        {
            if(Pins.IsNullOrEmpty())
            {
                return Task.FromResult(new PinResult
                {
                    AddedPins = newListingPins.ToList(),
                    RemovedPins = new List<Pin>()
                });
            }
            return Task.Run(() =>
            {
                var compositResult = new PinResult();
                var EqualityCompare = new PinComparer();
                var currentPins = Pins.ToList();
                // pins to remove
                var except = currentPins.Except(newListingPins, EqualityCompare).ToList();
                // new pins to add
                var onlyInSecondSet = newListingPins.Except(currentPins, EqualityCompare).ToList();
                compositResult.AddedPins = onlyInSecondSet;
                compositResult.RemovedPins = except;

                return compositResult;
            });
        }

        /// <summary>
        /// Builds one pin per listing, styled by ShowDots as read for each listing while the loop
        /// runs. Tags read like "Source,True" for dots and "Source,False" for price pins, since a
        /// bool interpolates as True or False; null addresses and prices become empty strings.
        /// </summary>
        private Task<ObservableCollection<Pin>> GetPinsForListingsAsync(List<ListingSummary> currentListings)
        {
            return Task.Run(() =>
            {
                var newPins = new ObservableCollection<Pin>();
                foreach (var listing in currentListings)
                {
                    if (ShowDots)
                    {
                        newPins.Add(new Pin
                        {
                            Position = new Position(listing.Coordinate.Latitude, listing.Coordinate.Longitude),
                            Label = "   ",  // leave at 3 spaces, the pins will not update if 1 space is used
                            Address = listing.Address ?? "",
                            Tag = $"{listing.Source},{true}" // isSearchDot
                        });
                    }
                    else
                    {
                        newPins.Add(new Pin
                        {
                            Position = new Position(listing.Coordinate.Latitude, listing.Coordinate.Longitude),
                            Label = listing.DisplayPrice ?? "",
                            Address = listing.Address ?? "",
                            Tag = $"{listing.Source},{false}" // isSearchDot / priceString
                        });
                    }
                }
                return newPins;
            });
        }
    

        /// <summary>
        /// Checked in order, so the first match wins: zip, then city, then address, then point of
        /// interest, else NONE.
        /// </summary>
        private PlaceType GetPlaceType(List<string> placeTypes)
        {
            if (placeTypes.Contains("postal_code")) return PlaceType.ZIP;
            if (placeTypes.Contains("locality")) return PlaceType.CITY;
            if (placeTypes.Contains("premise")) return PlaceType.ADDRESS;
            if (placeTypes.Contains("point_of_interest")) return PlaceType.POI;
            return PlaceType.NONE;
        }

        /// <summary>
        /// City takes precedence over zip for the displayed name; when both are empty the name is
        /// cleared, but only if one is set, to avoid a needless change.
        /// </summary>
        private void HandlePlacesSearchFilters()
        {
            var listingsFilters = _FilterRepository.GetFilters();
            if(!string.IsNullOrEmpty(listingsFilters?.City) || !string.IsNullOrEmpty(listingsFilters?.ZipCode))
            {
                if (!string.IsNullOrEmpty(listingsFilters.City))
                {
                    SelectedSearchPlaceName = listingsFilters.City;
                } 
                else if (!string.IsNullOrEmpty(listingsFilters.ZipCode))
                {
                    SelectedSearchPlaceName = listingsFilters.ZipCode;
                }
            } 
            else if(!string.IsNullOrEmpty(SelectedSearchPlaceName))
            {
                SelectedSearchPlaceName = null;
            }
        }

        /// <summary>
        /// The no-listings overlay shows only when the list is empty and the map is visible; the
        /// extra raise fires even when the value did not change.
        /// </summary>
        private void HandlePossibleNoListings()
        {
            ShowMapNoListings = ListingCollection.IsNullOrEmpty() 
                                     && MapIsVisible;
            RaisePropertyChanged(nameof(ShowMapNoListings));
        }

        /// <summary>
        /// Saves the loaded search's filters with broadcasting on and centers the map on its
        /// boundary, which must not be null.
        /// </summary>
        private void HandleSavedSearchSelection(ListingsFilters listingsFilters)
        {
            _Logger.Log("SavedSearch_LoadingInListings");
            _FilterRepository.SetFilters(listingsFilters, broadcastChanges: true);
            CenterRegion = MapSpan.FromBounds(listingsFilters.Boundary.ToBounds());
        }

        /// <summary>
        /// Drops the place search but keeps searching the area now on screen.
        /// </summary>
        private void HandleSelectedSearchItemReset()
        {
            // clear up searchbar text and results
            SearchBarText = null;
            SelectedSearchPlaceName = null;

            // clear city and zip from filters, and reset bounds
            var listingsFilters = _FilterRepository.GetFilters();
            // City and zip are set to empty strings, not null; HandlePlacesSearchFilters treats
            // both alike through IsNullOrEmpty.
            listingsFilters.City = string.Empty;
            listingsFilters.ZipCode = string.Empty;
            listingsFilters.Boundary = GetFilterBoundaryFromCurrentMapSpan();

            // While CenterRegion stays null, MapIsVisible reads false, so ShowMapNoListings stays
            // false until something sets the region again, such as ExecuteShowListingsListCommand
            // restoring it from PrevMapSpan.
            CenterRegion = null; // we don't need to re-center

            _FilterRepository.SetFilters(listingsFilters, true, false);
        }

        /// <summary>
        /// Handler for the market-change message: it clears pins, recenters on the filter boundary
        /// and re-arms the first-idle path so the next camera idle searches at once. The service
        /// argument is not used.
        /// </summary>
        private void ResetMapIdledEvents(IMessagingService service)
        {
            ClearMapPins();
            GetListingFilters();
            FirstMapLaunchIdle = true;
        }

        /// <summary>
        /// UpdateFilterBoundary returns the filters that the search then uses, so the new boundary
        /// and the other current filter values go out together.
        /// </summary>
        private async Task SetNewSearchBounds(Boundary boundary)
        {
            var listingsFilters = _FilterRepository.UpdateFilterBoundary(boundary);
            await GetListingsAsync(listingsFilters);
        }

        /// <summary>
        /// Depends on CurrentMapSpan, which ExecuteCameraIdledCommandAsync sets before running this
        /// through CameraMovedGetMarkersCommand.
        /// </summary>
        private async Task SetNewSearchBoundsFromMapCenter()
        {
            var boundary = GetFilterBoundaryFromCurrentMapSpan();
            await SetNewSearchBounds(boundary);
        }

        /// <summary>
        /// Both message names are unsubscribed before this instance subscribes again, so a market
        /// change resets the map and a loaded saved search replaces the filters.
        /// </summary>
        private void SetupMessaging()
        {
            MessagingService.Unsubscribe("MarketHasChanged");
            MessagingService.Unsubscribe("LoadSavedSearchInListings");

            MessagingService.Subscribe("MarketHasChanged", ResetMapIdledEvents);
            MessagingService.Subscribe<ListingsFilters>("LoadSavedSearchInListings", (msg, listingsFilters) =>
            {
                HandleSavedSearchSelection(listingsFilters);
            });
        }

        /// <summary>
        /// The badge shows the repository's count as text, e.g. 3 becomes "3", and a null count
        /// leaves FiltersChanged null.
        /// </summary>
        private void UpdateFilterBadge()
        {
            var totalFiltersChanged = _FilterRepository.GetTotalFiltersChanged();
            FiltersChanged = totalFiltersChanged?.ToString();
        }
    }
}
