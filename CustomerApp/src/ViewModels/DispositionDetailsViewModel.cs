/*
 * Backs a home details page: it loads one listing by id, exposes its fields for data binding, and
 * runs the page's buttons. Init takes the id as a DispositionId or as a deep-link string and
 * starts GetDisposition, which fetches the listing, turns away off-market homes, sets Listing and
 * then fills the favorite flag, nearby similar homes, the instant access flag and the map pin. The
 * id field and Listing are the shared state that almost every command reads, so most commands
 * expect the load to have finished. Favorites repository events and the settings observable keep
 * IsFavorite and IsInstantAccess current after the load. Each time the view appears, the interest
 * text and the showing text are rebuilt.
 */
using AsyncAwaitBestPractices.MVVM;
using CustomerApp.Common.Extensions;
using CustomerApp.Common.Helpers;
using CustomerApp.Common.Interfaces;
using CustomerApp.Common.Models;
using CustomerApp.Common.Models.Enums;
using CustomerApp.Common.Models.InstantAccess;
using CustomerApp.Common.Models.Listings;
using CustomerApp.Common.Models.Requests;
using CustomerApp.Helpers;
using CustomerApp.Resx;
using CustomerApp.Services;
using MvvmHelpers;
using Plugin.DeviceOrientation.Abstractions;
using Refit;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using Xamarin.Forms.Internals;

namespace CustomerApp.ViewModels
{
    /// <summary>
    /// View model for one listing. The base class supplies the settings, logging, preferences,
    /// popup, navigation and busy-state members used throughout.
    /// </summary>
    public class DispositionDetailsViewModel : BaseViewModel
    {
        #region Constants
        //  Statuses that indicate the listing is off market
        private readonly string[] _OffMarketStatuses = { "Completed", "Lost", "Sold" };
        #endregion

        #region Services
        private readonly IAuthenticationService _AuthenticationService;
        private readonly ICustomerApiService _Api;
        private readonly IFavorites _favorites;
        private readonly IInterestedRepository _InterestedRepository;
        private readonly IInstantAccessService _InstantAccessService;
        private readonly IListingRepository _Listings;
        private readonly IPlatformHelpers _PlatformHelpers;
        private readonly IFilterRepository _FilterRepository;
        private readonly IShowingsService _ShowingsService;
        private readonly ISharingService _sharingService;
        #endregion

        #region Private Variables
        /// <summary>
        /// Format for the interest banner: {0} receives the local short date and {1} the local
        /// short time of the newest interest request, as filled in by LoadInterestedInfo.
        /// </summary>
        private const string InterestedFormattedText = "You expressed interest in this property on {0} at {1}";
        private int _ImagesPosition;
        private bool _IsInstantAccess = false;
        private bool _IsFavorite;
        private InterestedListings _InterestedRequests;
        private bool _HasInterestedRequests;
        private FormattedString _InterestedString;
        private Listing _Listing;
        private IEnumerable<Pin> _Pins;
        private MapSpan _CenterRegion;
        /// <summary>
        /// Starts as an empty collection rather than null, so ShowSimilarNearby is false before any
        /// nearby results arrive.
        /// </summary>
        private ObservableRangeCollection<ListingViewViewModel> _SimilarNearBy = new ObservableRangeCollection<ListingViewViewModel>();
        private ListingViewViewModel _SelectedHorizontalListViewItem;
        private InstantAccessShowingRecord _Showing;
        private FormattedString _ShowingBoxString;
        #endregion

        public DispositionDetailsViewModel(
            IAuthenticationService authenticationService,
            ICustomerApiService api,
            IListingRepository listingRepository,
            IFavorites favorites,
            IPlatformHelpers platformHelpers,
            IInstantAccessService instantAccessService,
            IInterestedRepository interestedRepository,
            IFilterRepository filterRepository,
            IShowingsService showingsService,
            ISharingService sharingService
            )
        {
            // Each dependency is checked in turn, so a missing one throws ArgumentNullException
            // naming that parameter before any command or subscription is set up.
            _Api = api ?? throw new ArgumentNullException(nameof(api));
            _Listings = listingRepository ?? throw new ArgumentNullException(nameof(listingRepository));
            _AuthenticationService = authenticationService ?? throw new ArgumentNullException(nameof(authenticationService));
            _favorites = favorites ?? throw new ArgumentNullException(nameof(favorites));
            _PlatformHelpers = platformHelpers ?? throw new ArgumentNullException(nameof(platformHelpers));
            _InstantAccessService = instantAccessService ?? throw new ArgumentNullException(nameof(instantAccessService));
            _InterestedRepository = interestedRepository ?? throw new ArgumentNullException(nameof(interestedRepository));
            _FilterRepository = filterRepository ?? throw new ArgumentNullException(nameof(filterRepository));
            _ShowingsService = showingsService ?? throw new ArgumentNullException(nameof(showingsService));
            _sharingService = sharingService ?? throw new ArgumentNullException(nameof(sharingService));

            DirectionsCommand = new AsyncCommand(ExecuteDirectionsCommand);
            InterestedCommand = new AsyncCommand(ExecuteInterestedCommand);
            ContactCommand = new AsyncCommand(ExecuteContactCommand);
            ShareCommand = new AsyncCommand(ExecuteShareCommand);
            FavoriteTapped = new AsyncCommand(ExecuteFavoriteTappedAsync);
            ReportListingIssueCommand = new AsyncCommand(ExecuteReportListingIssueCommand);

            // The lambda only forwards the tapped image string, so the command runs
            // ExecuteImageTapped with that exact value.
            ImageTappedCommand = new AsyncCommand<string>(async imageStr => await ExecuteImageTapped(imageStr));
            GetGatedCommunityCodeCommand = new AsyncCommand(ExecuteGetGatedCommunityCodeCommand);
            ContactZALBERIACommand = new AsyncCommand(ExecuteContactZALBERIACommand);
            GoToRequestOfferCommand = new AsyncCommand(ExecuteGoToRequestOfferCommand);
            InstantAccessCommand = new AsyncCommand(ExecuteInstantAccessCommandAsync);
            LeaveFeedbackCommand = new AsyncCommand(ExecuteLeaveFeedbackCommand);
            // Private command that wraps the listing fetch. Init starts it through Execute, so the
            // load runs without being awaited.
            GetDispo = new AsyncCommand(GetDisposition);

            // Only settings changes that the instant access predicate accepts get through, and
            // each one recomputes IsInstantAccess against the current Listing.
            _SettingsService.OnPropertyChanged
                .Where(Common.Helpers.Predicates.SettingsPredicates.IsInstantAccessSetting)
                .Subscribe((name) =>
                {
                    UpdateInstantAccessState();
                });

            // Added and removed events from the favorites store are compared with this page's id,
            // so a change made elsewhere updates the heart icon here.
            _favorites.ListingFavoriteAdded += _Favorites_ListingFavoriteAdded;
            _favorites.ListingFavoriteRemoved += _Favorites_ListingFavoriteRemoved;
        }

        #region Properties

        #region iAsyncCommands

        #region Private
        private IAsyncCommand GetDispo { get; }
        #endregion

        #region Public
        public IAsyncCommand DirectionsCommand { get => _DirectionsCommand; set { if (object.Equals(this._DirectionsCommand, value)) return; this._DirectionsCommand = value; RaisePropertyChanged(nameof(DirectionsCommand)); } }
        private IAsyncCommand _DirectionsCommand;
        public IAsyncCommand FavoriteTapped { get => _FavoriteTapped; set { if (object.Equals(this._FavoriteTapped, value)) return; this._FavoriteTapped = value; RaisePropertyChanged(nameof(FavoriteTapped)); } }
        private IAsyncCommand _FavoriteTapped;
        public IAsyncCommand<String> ImageTappedCommand { get => _ImageTappedCommand; set { if (object.Equals(this.ImageTappedCommand, value)) return; this._ImageTappedCommand = value; RaisePropertyChanged(nameof(ImageTappedCommand)); } }
        private IAsyncCommand<String> _ImageTappedCommand;
        public IAsyncCommand ContactCommand { get => _ContactCommand; set { if (object.Equals(this._ContactCommand, value)) return; this._ContactCommand = value; RaisePropertyChanged(nameof(ContactCommand)); } }
        private IAsyncCommand _ContactCommand;
        public IAsyncCommand InterestedCommand { get => _InterestedCommand; set { if (object.Equals(this._InterestedCommand, value)) return; this._InterestedCommand = value; RaisePropertyChanged(nameof(InterestedCommand)); } }
        private IAsyncCommand _InterestedCommand;
        public IAsyncCommand ReportListingIssueCommand { get => _ReportListingIssueCommand; set { if (object.Equals(this._ReportListingIssueCommand, value)) return; this._ReportListingIssueCommand = value; RaisePropertyChanged(nameof(ReportListingIssueCommand)); } }
        private IAsyncCommand _ReportListingIssueCommand;
        public IAsyncCommand ShareCommand { get => _ShareCommand; set { if (object.Equals(this._ShareCommand, value)) return; this._ShareCommand = value; RaisePropertyChanged(nameof(ShareCommand)); } }
        private IAsyncCommand _ShareCommand;
        public IAsyncCommand GetGatedCommunityCodeCommand { get; }
        public IAsyncCommand ContactZALBERIACommand { get; }
        public IAsyncCommand GoToRequestOfferCommand { get; }
        public IAsyncCommand InstantAccessCommand { get; }
        public IAsyncCommand LeaveFeedbackCommand { get; }
        /// <summary>
        /// Private backing for SelectedHorizontalListViewItemTapped. Its setter raises change
        /// notifications under both the public name and its own name.
        /// </summary>
        private IAsyncCommand<DispositionId> _SelectedHorizontalListViewItemTapped { get => _SelectedHorizontalListViewItemTappedValue; set { if (object.Equals(this._SelectedHorizontalListViewItemTapped, value)) return; this._SelectedHorizontalListViewItemTappedValue = value; RaisePropertyChanged(nameof(SelectedHorizontalListViewItemTapped)); RaisePropertyChanged(nameof(_SelectedHorizontalListViewItemTapped)); } }
        private IAsyncCommand<DispositionId> _SelectedHorizontalListViewItemTappedValue;
        #endregion
        #endregion

        /// <summary>
        /// Text for the image counter. With no listing it gives "0". A listing with five images
        /// gives "5". This counts the raw images, so a listing with none shows "0" even though
        /// Images falls back to one placeholder.
        /// </summary>
        public string ImagesCount => Listing?.Images.Count().ToString() ?? "0";

        public int ImagesPosition
        {
            get => _ImagesPosition;
            set
            {
                if (_ImagesPosition == value)
                    return;
                _ImagesPosition = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Falls back to a single placeholder image when there is no listing or it has no images,
        /// so the carousel always has at least one entry.
        /// </summary>
        public IEnumerable<string> Images
        {
            get
            {
                if (Listing.IsNull() || !Listing.Images.HasAny())
                    return new[] { "no_property_home.svg" };

                // Listing URLs pass through ToSecureUrl, so the strings bound to the carousel can
                // differ from the raw Listing.Images. ExecuteImageTapped looks up tapped images in
                // this converted list.
                return Listing.Images.ToSecureUrl();
            }
        }

        public bool GatedCommunity => Listing?.IsInGatedCommunity ?? false;
        public string SquareFootageFormatted => Listing?.SquareFootageFormatted;
        public string DollarSquareFootFormatted => Listing?.DollarSquareFootFormatted;
        public string LotSizeFormatted => Listing?.LotSizeFormatted;
        public string PropertyTypeFormatted => Listing?.PropertyTypeFormatted;
        public string Year => Listing?.Year.ToString();
        public string HousePlan => Listing?.HousePlan;
        public string Construction => Listing?.Construction;
        public string Bedrooms => Listing?.Bedrooms.ToString();
        public string Bathrooms => Listing?.FormattedBaths;
        public string Parking => Listing?.Parking;
        public string Roof => Listing?.Roof;
        public string InGroundPoolFormatted => Listing?.InGroundPoolFormatted;
        public string HOADetails => Listing?.HOADetails;
        public string SolarDetails => Listing?.SolarDetails;
        public string County => Listing?.County;
        public string OpenHouse => Listing?.OpenHouseFormatted;
        public bool IsInstantAccess
        {
            get => _IsInstantAccess;
            set
            {
                if (_IsInstantAccess == value)
                    return;
                _IsInstantAccess = value;
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// Depends only on the listing's own instant access flag, not on the user setting that
        /// IsInstantAccess also checks. The style is read from application resources each time the
        /// getter runs.
        /// </summary>
        public Style InstantAccessButtonStyle
        {
            get
            {
                return Listing?.IsInstantAccess ?? false
                    ? (Style)Application.Current.Resources["PrimaryActionInstantAccessButtonStyle"]
                    : (Style)Application.Current.Resources["PrimaryActionDisabledButtonStyle"];
            }
        }
        public bool IsFavorite
        {
            get => _IsFavorite;
            set
            {
                if (_IsFavorite == value)
                    return;
                _IsFavorite = value;
                RaisePropertyChanged();
            }
        }
        public InterestedListings InterestedRequests
        {
            get => _InterestedRequests;
            set
            {
                if (Equals(_InterestedRequests, value))
                    return;
                _InterestedRequests = value;
                RaisePropertyChanged();
            }
        }
        public bool HasInterestedRequests
        {
            get => _HasInterestedRequests;
            set
            {
                if (_HasInterestedRequests == value)
                    return;
                _HasInterestedRequests = value;
                RaisePropertyChanged();
            }
        }
        public FormattedString InterestedString
        {
            get => _InterestedString;
            set
            {
                if (Equals(_InterestedString, value))
                    return;
                _InterestedString = value;
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// Every read-only property derived from Listing is notified here by name. A new derived
        /// property must be added to this list, or bindings to it will not refresh when the listing
        /// loads. IsInstantAccess is not in the list; UpdateInstantAccessState sets it on its own.
        /// </summary>
        public Listing Listing
        {
            get => _Listing;
            set
            {
                if (Equals(_Listing, value))
                    return;
                _Listing = value;
                RaisePropertyChanged(nameof(ImagesCount));
                RaisePropertyChanged(nameof(Images));
                RaisePropertyChanged(nameof(GatedCommunity));
                RaisePropertyChanged(nameof(SquareFootageFormatted));
                RaisePropertyChanged(nameof(DollarSquareFootFormatted));
                RaisePropertyChanged(nameof(LotSizeFormatted));
                RaisePropertyChanged(nameof(PropertyTypeFormatted));
                RaisePropertyChanged(nameof(Year));
                RaisePropertyChanged(nameof(HousePlan));
                RaisePropertyChanged(nameof(Construction));
                RaisePropertyChanged(nameof(Bedrooms));
                RaisePropertyChanged(nameof(Bathrooms));
                RaisePropertyChanged(nameof(Parking));
                RaisePropertyChanged(nameof(Roof));
                RaisePropertyChanged(nameof(InGroundPoolFormatted));
                RaisePropertyChanged(nameof(HOADetails));
                RaisePropertyChanged(nameof(SolarDetails));
                RaisePropertyChanged(nameof(County));
                RaisePropertyChanged(nameof(OpenHouse));
                RaisePropertyChanged(nameof(InstantAccessButtonStyle));
                RaisePropertyChanged(nameof(IsLanvilioHome));
                RaisePropertyChanged(nameof(Listing));
            }
        }
        public IEnumerable<Pin> Pins
        {
            get => _Pins;
            set
            {
                // Equals compares the enumerable references, so assigning a newly built list, as
                // CreatePinCollection does, always raises the change.
                if (Equals(Pins, value))
                    return;
                _Pins = value;
                RaisePropertyChanged();
            }
        }
        public MapSpan CenterRegion
        {
            get => _CenterRegion;
            set
            {
                if (_CenterRegion == value)
                    return;
                _CenterRegion = value;
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// A new settings object is built on each read, with every gesture and control turned off,
        /// so the details map is a fixed preview.
        /// </summary>
        public UiSettings DetailsUiSettings => new UiSettings
        {
            CompassEnabled = false,
            MapToolbarEnabled = false,
            MyLocationButtonEnabled = false,
            RotateGesturesEnabled = false,
            ScrollGesturesEnabled = false,
            ZoomControlsEnabled = false,
            ZoomGesturesEnabled = false
        };
        /// <summary>
        /// False while no listing is loaded. Otherwise it is an exact, case-sensitive match of
        /// Source against one literal. ExecuteReportListingIssueCommand and the pin tag both depend
        /// on this source value.
        /// </summary>
        public bool IsLanvilioHome => (Listing is null) ? false : Listing.Source.Equals("Lanvilio");
        public ObservableRangeCollection<ListingViewViewModel> SimilarNearBy
        {
            get => _SimilarNearBy;
            set
            {
                // Only replacing the whole collection raises ShowSimilarNearby. Adding items to
                // the existing collection would not, which is why GetDisposition assigns a new
                // collection.
                if (Equals(SimilarNearBy, value))
                    return;
                _SimilarNearBy = value;
                RaisePropertyChanged(nameof(ShowSimilarNearby));
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// Selecting a carousel item at once runs the navigation command with its id and then sets
        /// the selection back to null. That second pass goes through this setter, raises the change
        /// and stops at the null check, so tapping the same item again is seen as a new change.
        /// </summary>
        public ListingViewViewModel SelectedHorizontalListViewItem
        {
            get => _SelectedHorizontalListViewItem;
            set
            {
                if (Equals(_SelectedHorizontalListViewItem, value))
                    return;
                _SelectedHorizontalListViewItem = value;
                RaisePropertyChanged();
                if (_SelectedHorizontalListViewItem is null)
                    return;
                SelectedHorizontalListViewItemTapped.Execute(_SelectedHorizontalListViewItem.Id);
                SelectedHorizontalListViewItem = null;
            }
        }
        /// <summary>
        /// Created lazily on first read and kept in the private backing property, so later reads
        /// return the same command.
        /// </summary>
        public IAsyncCommand<DispositionId> SelectedHorizontalListViewItemTapped => _SelectedHorizontalListViewItemTapped ?? (_SelectedHorizontalListViewItemTapped = new AsyncCommand<DispositionId>(ExecuteSelectedHorizontalListViewTapped));
        /// <summary>
        /// True only when the collection exists and holds at least one item. The SimilarNearBy
        /// setter drives its change notification.
        /// </summary>
        public bool ShowSimilarNearby => SimilarNearBy != null && SimilarNearBy.Any();
        /// <summary>
        /// Id of the listing shown on this page. Init sets it, and GetDisposition, the favorite
        /// handlers, the showing lookup and feedback navigation all read it.
        /// </summary>
        private DispositionId _dispositionId
        {
            get => _DispositionIdValue; set
            {
                if (_DispositionIdValue == value)
                    return;
                _DispositionIdValue = value;
                RaisePropertyChanged(nameof(_dispositionId));
            }
        }
        private DispositionId _DispositionIdValue;

        /// <summary>
        /// Needs the setting, a loaded listing and the listing's own flag all to be true. For
        /// example, the setting on with Listing still null gives false. It is called both from the
        /// settings subscription and after GetDisposition sets Listing, and the assignment is
        /// posted through RunOnUi.
        /// </summary>
        private void UpdateInstantAccessState()
        {
            RunOnUi(() =>
            {
                IsInstantAccess = _SettingsService.InstantAccessEnabled && Listing != null && Listing.IsInstantAccess;
            });
        }

        /// <summary>
        /// The setter also raises HasShowing, since that flag is derived from this value.
        /// </summary>
        public InstantAccessShowingRecord Showing
        {
            get => _Showing;
            set
            {
                if (Equals(_Showing, value))
                    return;
                _Showing = value;
                RaisePropertyChanged(nameof(HasShowing));
                RaisePropertyChanged();
            }
        }

        public bool HasShowing => Showing != null;

        public FormattedString ShowingBoxString
        {
            get => _ShowingBoxString;
            set
            {
                if (Equals(_ShowingBoxString, value))
                    return;
                _ShowingBoxString = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// The parameter is named removedId here as well, but this handler deals with additions. It
        /// returns early when either id is blank. When the parsed event id equals this page's id,
        /// the page is marked as a favorite. A parse failure or any other exception is logged and
        /// not rethrown.
        /// </summary>
        private void _Favorites_ListingFavoriteAdded(object sender, string removedId)
        {
            try
            {
                if (!string.IsNullOrWhiteSpace(_dispositionId.Id) && !string.IsNullOrWhiteSpace(removedId))
                {
                    var removedIdValue = DispositionId.Parse(removedId);
                    if (_dispositionId == removedIdValue)
                    {
                        IsFavorite = true;
                    }
                }

            }
            catch (Exception ex)
            {
                _Logger.Error("Failed to set favorite state from repo event", ex);
            }
        }

        /// <summary>
        /// Mirrors the added handler, clearing IsFavorite when the removed id matches this page's
        /// id. Blank ids are ignored and exceptions are only logged.
        /// </summary>
        private void _Favorites_ListingFavoriteRemoved(object sender, string removedId)
        {
            try
            {
                if (!string.IsNullOrWhiteSpace(_dispositionId.Id) && !string.IsNullOrWhiteSpace(removedId))
                {
                    var removedIdValue = DispositionId.Parse(removedId);

                    if (_dispositionId == removedIdValue)
                    {
                        IsFavorite = false;
                    }
                }

            }
            catch (Exception ex)
            {
                _Logger.Error("Failed to remove favorite state from repo event", ex);
            }
        }

        #endregion

        /// <summary>
        /// Both branches store the id and then start the listing fetch without awaiting it. Any
        /// other kind of init data leaves the id field unchanged and starts no fetch.
        /// </summary>
        public override void Init(object initData)
        {
            base.Init(initData);

            if (initData is DispositionId initDispositionId)
            {
                _dispositionId = initDispositionId;
                GetDispo.Execute(null);
            }

            // In our case the initData is a deepLink and we are given a disposition id in a string. Instantiate a dispostionId object
            // off it!
            // continue to get the disposition.
            else if (initData is string deepLinkDispositionId)
            {
                _dispositionId = DispositionId.Parse(deepLinkDispositionId);
                GetDispo.Execute(null);
            };

            // Runs after either branch, or neither, using the id field as it stands. It can
            // therefore run before the listing fetch completes. Only the first showing returned
            // for this listing is kept.
            Showing = _ShowingsService.GetShowingsByListing(_dispositionId).FirstOrDefault();
        }

        /// <summary>
        /// Runs each time the view appears. When there are requests, the one with the latest
        /// MarkedInterestedDateTime is chosen. For example, of requests marked on the 1st and the
        /// 5th, the one from the 5th is shown, with its date and time converted to local time. With
        /// no requests, InterestedString keeps its previous value.
        /// </summary>
        public void LoadInterestedInfo()
        {
            InterestedRequests = _InterestedRepository.GetInterestedListingsByDisposition(_dispositionId);
            HasInterestedRequests = InterestedRequests != null && !InterestedRequests.IsEmpty;
            if (HasInterestedRequests)
            {
                // EnsureNotNull protects the ordering step in case Requests is null, and the
                // result is checked again below because FirstOrDefault returns null for an empty
                // list.
                var mostRecentRequest = InterestedRequests.Requests.EnsureNotNull()
                    .OrderByDescending(i => i.MarkedInterestedDateTime)
                    .FirstOrDefault();
                if (mostRecentRequest != null)
                {
                    var formattedText = new FormattedString();
                    formattedText.Spans.Add(new Span
                    {
                        Text = string.Format(InterestedFormattedText,
                        mostRecentRequest.MarkedInterestedDateTime.ToLocalTime().ToShortDateString(),
                        mostRecentRequest.MarkedInterestedDateTime.ToLocalTime().ToShortTimeString())
                    });

                    InterestedString = formattedText;
                }
            }
        }

        /// <summary>
        /// The image carousel can return an int, taken as the image index to resume at. For
        /// example, returning 3 sets ImagesPosition to 3 on this page. Any other returned data is
        /// ignored.
        /// </summary>
        public override void ReverseInit(object returnedData)
        {
            base.ReverseInit(returnedData);

            if (returnedData is int imageCount)
            {
                ImagesPosition = imageCount;
            }
        }

        /// <summary>
        /// Interest info and showing text are rebuilt on each appearance, not only on first load,
        /// so they reflect changes made while the page was hidden.
        /// </summary>
        protected override void ViewIsAppearing(object sender, EventArgs e)
        {
            base.ViewIsAppearing(sender, e);
            LoadInterestedInfo();
            ConfigureStrings();
        }

        /// <summary>
        /// Does nothing when there is no showing. Otherwise it builds the request date and time
        /// text, and when feedback is still missing it adds two line breaks and then a colored
        /// prompt to leave feedback.
        /// </summary>
        private void ConfigureStrings()
        {
            if (Showing != null)
            {
                // A new FormattedString is assigned before its spans are added, so each appearance
                // starts from an empty string instead of adding to the old spans.
                ShowingBoxString = new FormattedString();
                ShowingBoxString.Spans.Add(new Span { Text = string.Format(AppResources.ListingDetailsPageShowingPopup, Showing.LocalRequestDate, Showing.LocalRequestTime) });
                if (Showing.Feedback == null)
                {
                    ShowingBoxString.Spans.Add(new Span { Text = Environment.NewLine });
                    ShowingBoxString.Spans.Add(new Span { Text = Environment.NewLine });
                    ShowingBoxString.Spans.Add(new Span { Text = AppResources.ListingDetailsPageShowingPopupNeedsFeedback, TextColor = Color.FromHex("#FF2C7AA0") });
                }
            }
        }

        #region CommandMethods

        private async Task ExecuteDirectionsCommand()
        {
            try
            {
                // The address is joined as "street, city, state zip" and URL-encoded before going
                // to the maps app. Spaces become "+" and commas become "%2C", so "1 Main St, Town,
                // ST 00000" is passed as "1+Main+St%2C+Town%2C+ST+00000".
                var address = $"{Listing.StreetAddress}, {Listing.City}, {Listing.State} {Listing.ZipCode}";
                _Logger.Log("ListingDirectionsTapped", null);
                await _PlatformHelpers.OpenInMaps(WebUtility.UrlEncode(address));
            }
            catch (Exception ex)
            {
                // Any exception here, for example reading the address fields before Listing has
                // loaded, is logged and the tap does nothing more.
                _Logger.Error("ExecuteDirectionsCommand failed to fetch directions", ex);
            }
        }

        /// <summary>
        /// Users who are not signed in get the login modal and no change is made. For signed-in
        /// users the call asks the favorites store for the opposite of the current state and stores
        /// whatever it returns. For example, IsFavorite false passes true. A true result opens the
        /// saved-home modal, and a false result shows the failure toast.
        /// </summary>
        private async Task ExecuteFavoriteTappedAsync()
        {
            if (_Preferences.UserInfo.IsNull())
            {
                await ShowLoginModalPageAsync(Listing.ToListingSummary());
                return;
            }

            if (!IsFavorite)
            {
                SetBusyFlag(true, AppResources.SavingHomeLoadingMessage);
                IsFavorite = await _favorites.SaveFavorite(Listing.ToListingSummary(), !IsFavorite, "DispositionDetailsViewModel", true);

                SetBusyFlag(false);

                if (IsFavorite)
                {
                    await ShowAddSavedHomeModalPageAsync(Listing.ToListingSummary(), "DispositionDetailsViewModel");
                }
                else
                {
                    MessagingService.SendMessage("ShowToastMessage",
                                                            new ShowToastParams { Message = AppResources.SaveHomeFailureMessage, ToastBackgroundColor = Common.Models.Enums.ToastBackgroundColor.Negative });
                }
            }
            else
            {
                SetBusyFlag(true, AppResources.RemovingSavedHomeLoadingMessage);
                // Passes false, the negation of the current true state. A result of false means
                // the removal succeeded, and true means the home is still saved.
                IsFavorite = await _favorites.SaveFavorite(Listing.ToListingSummary(), !IsFavorite, "DispositionDetailsViewModel", true);

                SetBusyFlag(false);

                if (!IsFavorite)
                {
                    MessagingService.SendMessage("ShowToastMessage", new ShowToastParams { Message = AppResources.RemoveSavedHomeSuccessToastMessage, ToastBackgroundColor = Common.Models.Enums.ToastBackgroundColor.Positive });
                }

                else
                {
                    MessagingService.SendMessage("ShowToastMessage",
                                                            new ShowToastParams { Message = AppResources.UnsaveHomeFailureMessage, ToastBackgroundColor = Common.Models.Enums.ToastBackgroundColor.Negative });
                }
            }
        }

        /// <summary>
        /// Returns without logging when no listing is loaded. Otherwise it finds the tapped
        /// string's index in Images, for example 2 for the third image, and opens the full-screen
        /// carousel at that index with a fixed copy of the list. An empty string or one not in
        /// Images gives no navigation, but the tap is still logged.
        /// </summary>
        private async Task ExecuteImageTapped(string imageUrl)
        {
            if (Listing == null)
            {
                return;
            }

            var homeSummary = Listing.ToListingSummary();

            var position = Images.IndexOf(x => x == imageUrl);
            var immutableList = System.Collections.Immutable.ImmutableList.ToImmutableList(Images);

            if (!string.IsNullOrEmpty(imageUrl) && position > -1)
            {
                await CoreMethods.PushViewModel<FullScreenImageCarouselViewModel>(new FullScreenCarouselInfo { ListingSummary = homeSummary, Images = immutableList, Position = position }, true, true);
            }

            _Logger.Log("ListingImageTapped", null);
        }

        private async Task ExecuteContactCommand()
        {
            // The callback dials only when the user confirms. It returns true after dialing and
            // false on cancel, and the tap is logged after the popup task finishes.
            await _PopupService.DisplayConfirmationPopup("800-555-0100", null, AppResources.ButtonCall, AppResources.ButtonCancel, async value =>
            {
                if (!value)
                    return false;
                await _PlatformHelpers.OpenInPhone("18005550100");
                return true;
            });

            _Logger.Log("CallButtonTapped", null);
        }

        /// <summary>
        /// Users marked as agents first see an agent modal, which is given InstantAccessHelper to
        /// run. Everyone else goes straight to the helper.
        /// </summary>
        private async Task ExecuteInstantAccessCommandAsync()
        {
            if (_Preferences.UserInfo?.IsAgent ?? false)
            {
                await _PopupService.DisplayAgentInstantAccessModalPopup(true, InstantAccessHelper);
            }
            else
            {
                await InstantAccessHelper();
            }
        }

        /// <summary>
        /// Parses the loaded listing's Id into a DispositionId, logs it, and passes that id, the
        /// summary and the description to instant access navigation. The busy flag brackets the
        /// navigation call.
        /// </summary>
        private async Task InstantAccessHelper()
        {
            SetBusyFlag(true);

            var dispositionId = DispositionId.Parse(Listing.Id);
            var listingSummary = Listing.ToListingSummary();
            var description = Listing.Description;

            _Logger.Log("InstantAccess_Tapped_DispositionDetailsPage", new Dictionary<string, string>
            {
                { "dispositionId", dispositionId.Id }
            });

            await _NavigationService.GoToInstantAccess(dispositionId, listingSummary, description, false, false);

            SetBusyFlag(false);
        }

        private async Task ExecuteInterestedCommand()
        {
            // Passes the whole Listing object to the interest page. The view, when it appears
            // again, reloads the interest banner through LoadInterestedInfo.
            await _NavigationService.GoToPage<InterestedViewModel>(Listing);
            _Logger.Log("InterestedTapped", null);
        }

        /// <summary>
        /// Listings whose Source is not Lanvilio get " (Syberix)" appended to the subject. Spaces
        /// become hyphens and address and CityStateZip are joined with no separator. For example,
        /// "12 Oak St" and "Springfield IL 62701" give "12-Oak-StSpringfield-IL-62701".
        /// </summary>
        private async Task ExecuteReportListingIssueCommand()
        {
            try
            {
                var subject = $"Data integrity issue: {Listing.Address}";
                subject = IsLanvilioHome ? subject : $"{subject} (Syberix)";
                var homeName = Listing.Address.Replace(" ", "-") + Listing.CityStateZip.Replace(" ", "-");
                var body = $"There is an issue with the data associated with this listing: https://buy.homes.example/homes/{Listing.Id}/{homeName}";
                await _PlatformHelpers.OpenInEmail(ApiHelper.DataIntegrityEmail, subject, body);
            }
            catch (Exception ex)
            {
                _Logger.Error("Failed to open email client to report MLS listing issue.", ex);
            }
            finally
            {
                // Runs after either outcome of the email step, so the log entry and the thank-you
                // toast appear in both cases. Listing?.Id keeps the log from reading a null
                // listing.
                _Logger.Log("ReportListingIssue", new Dictionary<string, string>() { { "listingId", Listing?.Id } });
                await _PopupService.DisplayToastNotification("Thank you for reporting the issue.", "success", 5000);
            }
        }

        /// <summary>
        /// Opens another instance of this same view model for the tapped nearby home. That
        /// instance's Init receives the DispositionId and loads it. The busy flag is cleared and
        /// the tap logged whether navigation succeeds or throws.
        /// </summary>
        private async Task ExecuteSelectedHorizontalListViewTapped(DispositionId id)
        {
            SetBusyFlag(true);
            try
            {
                await _NavigationService.GoToPage<DispositionDetailsViewModel>(id);
            }
            catch (Exception ex)
            {
                _Logger.Error("Fetching Listing Details Failed", ex);
            }
            finally
            {
                SetBusyFlag(false);
                _Logger.Log("SimilarNearbyTapped", null);
            }
        }

        private async Task ExecuteShareCommand()
        {
            // The sharing service reports success as a bool. Only a false result shows the error
            // alert, whose callback returns false.
            var success = await _sharingService.Share(Listing, "DispositionDetailsViewModel");

            if (!success)
            {
                await _PopupService.DisplayAlertPopup(AppResources.ListingDetailsPageShareErrorTitle,
                                            AppResources.ButtonOk,
                                             AppResources.ListingDetailsPageShareErrorMessage,
                                              () => Task.FromResult(false));
            }
        }

        /// <summary>
        /// Dials a fixed number for the gated community code. No listing data is used.
        /// </summary>
        private async Task ExecuteGetGatedCommunityCodeCommand()
        {
            await _PlatformHelpers.OpenInPhone("18005550100");

        }
        private async Task ExecuteContactZALBERIACommand()
        {
            // The action sheet returns the text of the chosen button. Null or the cancel text does
            // nothing, the email text opens email, and any other choice places the call. The log
            // entry is written in every case.
            var result = await CoreMethods.DisplayActionSheet(AppResources.ListingDetailsPageContactActionCardTitle, AppResources.ButtonCancel, null, AppResources.ButtonEmail, AppResources.ButtonCall);
            if (result != null && !result.Equals(AppResources.ButtonCancel))
            {
                if (result.Equals(AppResources.ButtonEmail))
                {
                    await _PlatformHelpers.OpenInEmail("info@lender.example");
                }
                else
                {
                    await _PlatformHelpers.OpenInPhone("18885550199");
                }
            }
            _Logger.Log("ContactZALBERIA", null);

        }

        private async Task ExecuteGoToRequestOfferCommand()
        {
            var requestOfferUrl = "/request-offer?FromMobileApp=true";

            // Only authenticated users get their name, phone and email appended, each URL-encoded.
            // A first name with a space, such as "A B", is sent as "A+B". Without sign-in the URL
            // keeps only the FromMobileApp flag.
            if (_AuthenticationService.IsAuthenticated)
            {
                var user = _Preferences.UserInfo;
                var additionalParams = $"FirstName={WebUtility.UrlEncode(user.FirstName)}&LastName={WebUtility.UrlEncode(user.LastName)}&PhoneNumber={WebUtility.UrlEncode(user.PhoneNumber)}&Email={WebUtility.UrlEncode(user.Email)}";
                requestOfferUrl = $"{requestOfferUrl}&{additionalParams}";
            }
            await _PlatformHelpers.OpenInBrowserAsync(ApiHelper.SellSiteUrl + requestOfferUrl);
            _Logger.Log("RequestOffer", null);
        }

        /// <summary>
        /// Navigates only when the current showing has no feedback yet, passing its instant access
        /// key and this page's id. It reads Showing without a null check.
        /// </summary>
        private async Task ExecuteLeaveFeedbackCommand()
        {
            if (Showing.Feedback == null)
            {
                await _NavigationService.GoToPage<FeedbackViewModel>(new FeedbackData
                {
                    InstantAccessKey = Showing.InstantAccessKey,
                    ListingId = _dispositionId
                });
            }
        }

        #endregion

        #region AsyncCommands
        /// <summary>
        /// Load sequence: fetch, reject failures and off-market homes, record the view, set
        /// Listing, then derive the favorite flag, nearby homes, instant access flag and map pin
        /// from it. These later steps read Listing, so they must follow its assignment.
        /// </summary>
        private async Task GetDisposition()
        {
            try
            {
                SetBusyFlag(true);

                var result = await _Listings.GetListingById(_dispositionId.ToString());
                // A NotFound result shows the listing-gone popup. Any other failure, including
                // success with a null value, goes to the general API error handler. The early
                // return still passes through finally, so the busy flag is cleared.
                if (result.Successful == false || result.Value.IsNull())
                {
                    if (result.ResultType == CustomerApp.Common.Models.ResultTypes.NotFound)
                    {
                        await HandleHomeNotFoundResult();
                    }
                    else
                    {
                        await HandleUnexpectedApiError(true, true);
                    }
                    return;
                }
                // The check matches FormattedStatus exactly against the three off-market names;
                // for example "Sold" shows the listing-gone popup. The raw Status is what gets
                // logged. Such homes are never added to viewed listings and never assigned to
                // Listing.
                if (_OffMarketStatuses.Contains(result.Value.FormattedStatus))
                {
                    _Logger.Log("GetListingById_OffMarket_Status", new Dictionary<string, string>() { { "listingId", _dispositionId.Id }, { "status", result.Value.Status } });
                    await HandleHomeNotFoundResult();
                    return;
                }
                _Listings.AddViewedListing(_dispositionId);
                Listing = result.Value;

                IsFavorite = _favorites.IsFavorite(Listing);
                var filters = _FilterRepository.GetFilters();
                // Nearby results are requested only when saved filters exist. An empty result
                // leaves SimilarNearBy as it was, and missing filters are logged instead.
                if (filters != null)
                {
                    var data = await _Listings.GetNearByResultsWithFilters(_dispositionId.ToString(), filters);
                    if (data != null && data.Dispositions.Any())
                    {
                        SimilarNearBy = new ObservableRangeCollection<ListingViewViewModel>(data?.Dispositions.Select(x => new ListingViewViewModel(_favorites, _PlatformHelpers, x)));
                    }
                }
                else
                {
                    _Logger.Log("DispositionDetails_SimilarNearby_Failure_MissingFilters", null);
                }
                UpdateInstantAccessState();
                CreatePinCollection();
            }
            catch (Exception e)
            {
                // Any exception during the load is logged with the id and handled like a missing
                // home, so the user sees the listing-gone popup.
                _Logger.Error($"Error fetching details for dispositionId {_dispositionId}", e);
                await HandleHomeNotFoundResult();
            }
            finally
            {
                SetBusyFlag(false);
            }
        }

        #endregion

        /// <summary>
        /// Does nothing without a listing. Otherwise it centers the map on the listing's coordinate
        /// with a two-mile radius and builds one pin. Its tag is the source followed by ",False".
        /// For example, a source of "X" gives the tag "X,False". A null price or address becomes an
        /// empty string.
        /// </summary>
        private void CreatePinCollection()
        {
            var pins = new List<Pin>();
            if (Listing is null) { return; }
            var position = new Position(Listing.Coordinate.Latitude, Listing.Coordinate.Longitude);
            CenterRegion = MapSpan.FromCenterAndRadius(position, Distance.FromMiles(2));
            var pin = new Pin
            {
                Position = position,
                Label = Listing.DisplayPrice ?? "",
                Address = Listing.Address ?? "",
                Tag = $"{Listing.Source},{false}"
            };
            pins.Add(pin);
            Pins = pins;
        }

        /// <summary>
        /// Execute the navigation to go back... for when we cant find the tapped
        /// on listing (removed)
        /// </summary>
        /// <returns>The home not found result.</returns>
        private async Task HandleHomeNotFoundResult()
        {
            // The popup callback navigates back from this page and returns false, so dismissing
            // the alert leaves the details page that could not be shown.
            await _PopupService.DisplayAlertPopup(AppResources.TitleUhOh,
                                     AppResources.ButtonOk,
                                      AppResources.ListingGoneErrorDialogMessage,
                                       async () =>
                                       {
                                           await _NavigationService.GoBack(false);
                                           return false;
                                       });
        }
    }
}
