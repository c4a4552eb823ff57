namespace CustomerApp.ViewModels {
    using System;
    using System.Collections.Generic;
    using System.Collections.Immutable;
    using System.ComponentModel.DataAnnotations;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Linq;
    using System.Reactive.Linq;
    using System.Reflection;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using AsyncAwaitBestPractices.MVVM;
    using CustomerApp.Common.Extensions;
    using CustomerApp.Common.Interfaces;
    using CustomerApp.Common.Models;
    using CustomerApp.Common.Models.Enums;
    using CustomerApp.Common.Models.Listings;
    using CustomerApp.Resx;
    using CustomerApp.Services;
    using FormsToolkit;
    using MvvmHelpers;
    using Plugin.Geolocator.Abstractions;
    using Xamarin.Forms;

    /// <summary>
    /// View model for the saved-homes screen. It reloads the list on appearing, on activation, on
    /// sign-in and on favorites updates, and it clears the list on sign-out. It subscribes to
    /// MessagingCenter in the constructor.
    /// </summary>
    public class SavedHomesViewModel : BaseViewModel, IActiveAware {
        private readonly IFavorites _FavoritesRepository;
        private readonly IMessagingService _messagingService;
        private readonly IPlatformHelpers _PlatformHelpers;
        private ICommand _changeSortCommand;
        private AsyncAwaitBestPractices.MVVM.IAsyncCommand<DispositionId> _SelectedFavoriteListViewItemTapped;
        private ListingViewViewModel m_SelectedFavoriteViewItem;
        private SortBy currentSort = SortBy.Nearby;

        private string currentSortLabel = "Nearby";

        private string favoritesAvailable;

        private ObservableRangeCollection<ListingViewViewModel> favoriteListings = new ObservableRangeCollection<ListingViewViewModel>();

        private List<ListingSummary> favorites = new List<ListingSummary>();

        private bool isActive = false;

        private string noFavoritedHomesText;

        private bool showListingsList;

        public SavedHomesViewModel(IFavorites favoritesRepo, IPlatformHelpers platformHelpers, IMessagingService messagingService) {

            _FavoritesRepository = favoritesRepo ?? throw new ArgumentNullException(nameof(favoritesRepo));
            _PlatformHelpers = platformHelpers ?? throw new ArgumentNullException(nameof(platformHelpers));
            _messagingService = messagingService ?? throw new ArgumentException(nameof(messagingService));

            // The sort command is wrapped in AsyncCommand so the action sheet's awaited work runs
            // without blocking the UI thread.
            ChangeFavoritesSortCommand = new AsyncAwaitBestPractices.MVVM.AsyncCommand(async () => { await ExecuteChangeFavoritesSortCommand(); });
            OnAppearing += SavedHomesViewModel_OnAppearing;
            OnDisappearing += SavedHomesViewModel_OnDisappearing;
            IsActiveChanged += SavedHomeViewModel_ActiveChanged;
            SetupMessaging();
        }

        /// <inheritdoc />
        public event EventHandler IsActiveChanged;

        /// <summary>
        ///     Gets the change sort command.
        /// </summary>
        /// <value>
        ///     The change sort command.
        /// </value>
        public IAsyncCommand ChangeFavoritesSortCommand { get; }

        /// <summary>
        ///     Gets or sets the current sort.
        /// </summary>
        /// <value>
        ///     The current sort.
        /// </value>
        public SortBy CurrentSort {
            get => currentSort;

            set {
                // This guard skips the change notification when the value does not change, so
                // bindings are not refreshed for nothing.
                if(currentSort == value) return;

                currentSort = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        ///     Gets or sets the current sort label.
        /// </summary>
        /// <value>
        ///     The current sort label.
        /// </value>
        public string CurrentSortLabel {
            get => currentSortLabel;

            set {
                if(String.Equals(currentSortLabel, value, StringComparison.Ordinal)) return;

                currentSortLabel = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        ///     Gets or sets the listing view view models.
        /// </summary>
        /// <value>
        ///     The current listings.
        /// </value>
        public ObservableRangeCollection<ListingViewViewModel> FavoriteListings {
            get => favoriteListings;

            set {
                // The list is compared by reference. A different instance with the same items
                // still counts as a change.
                if(Equals(FavoriteListings, value)) return;

                favoriteListings = value;
                // ShowFavoriteListings is derived from this collection, so it is raised too when
                // the instance is swapped. A ReplaceRange on the existing instance never reaches
                // this setter, so callers raise it themselves after ReplaceRange.
                RaisePropertyChanged(nameof(ShowFavoriteListings));
                RaisePropertyChanged(nameof(FavoriteListings));
            }
        }

        /// <summary>
        ///     Gets or sets the favorites.
        /// </summary>
        /// <value>
        ///     The favorites.
        /// </value>
        public List<ListingSummary> Favorites {
            get => favorites;

            set {
                if(Equals(Favorites, value)) return;

                favorites = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        ///     Gets or sets the favorites available.
        /// </summary>
        /// <value>The favorites available.</value>
        public string FavoritesAvailable {
            get => favoritesAvailable;

            set {
                if(String.Equals(favoritesAvailable, value, StringComparison.Ordinal)) return;

                favoritesAvailable = value;
                RaisePropertyChanged();
            }
        }

        /// <inheritdoc />
        public bool IsActive {
            get => isActive;

            set {
                if(isActive == value) return;

                isActive = value;
                RaisePropertyChanged();
                IsActiveChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        ///     Gets or sets the text to display when the current user has no saved homes.
        /// </summary>
        /// <value>
        ///     The text to display when the current user has no saved homes.
        /// </value>
        public string NoFavoritedHomesText {
            get => _noFavoritedHomesText;

            set {
                // The value is stored through the private _noFavoritedHomesText property, which
                // raises the notification for this public name.
                if(String.Equals(NoFavoritedHomesText, value, StringComparison.Ordinal)) return;

                _noFavoritedHomesText = value;
                RaisePropertyChanged(nameof(NoFavoritedHomesText));
            }
        }

        /// <summary>
        ///     Gets the result list view item tapped.
        /// </summary>
        /// <value>
        ///     The search list view item tapped.
        /// </value>
        public AsyncAwaitBestPractices.MVVM.IAsyncCommand<DispositionId> SelectedFavoriteListViewItemTapped {
            get {
                // The command is created lazily on first access and then reused for every tap.
                return _SelectedFavoriteListViewItemTapped ?? (_SelectedFavoriteListViewItemTapped = new AsyncAwaitBestPractices.MVVM.AsyncCommand<DispositionId>(ExecuteSelectedFavoriteListViewTapped));
            }
        }

        /// <summary>
        ///     Gets or sets the selected favorite view item.
        /// </summary>
        /// <value>
        ///     The selected favorite view item.
        /// </value>
        public ListingViewViewModel SelectedFavoriteViewItem {
            get => m_SelectedFavoriteViewItem;
            set {
                if(Equals(m_SelectedFavoriteViewItem, value)) return;

                m_SelectedFavoriteViewItem = value;
                RaisePropertyChanged(nameof(SelectedFavoriteViewItem));

                // Setting the value back to null re-enters this setter and stops here, so the
                // reset does not fire the command a second time.
                if(m_SelectedFavoriteViewItem == null) return;

                SelectedFavoriteListViewItemTapped.Execute(m_SelectedFavoriteViewItem.Id);

                // The selection is cleared after navigating so the same home can be tapped again.
                // A list view does not report a tap on an item that is already selected.
                SelectedFavoriteViewItem = null;
            }
        }

        /// <summary>
        ///     Gets a value indicating whether there are favorite listings to show.
        /// </summary>
        /// <value>
        ///     <c>true</c> if there are favorite listings; otherwise,
        ///     <c>false</c>.
        /// </value>
        public bool ShowFavoriteListings => FavoriteListings.Any();

        /// <summary>
        ///     Gets or sets the backing text shown when no homes are saved.
        /// </summary>
        /// <value>
        ///     The text shown when no homes are saved.
        /// </value>
        private string _noFavoritedHomesText {

            get => noFavoritedHomesText;

            set {
                if(String.Equals(noFavoritedHomesText, value, StringComparison.Ordinal)) return;

                noFavoritedHomesText = value;
                // This raises the public name so bindings to NoFavoritedHomesText refresh
                // whichever property is assigned.
                RaisePropertyChanged(nameof(NoFavoritedHomesText));

                RaisePropertyChanged(nameof(_noFavoritedHomesText));
            }
        }

        /// <summary>
        ///     Gets or sets the show listings list.
        /// </summary>
        /// <value>
        ///     The show listings list.
        /// </value>
        private bool _showListingsList {
            get => showListingsList;

            set {
                if(showListingsList == value) return;

                showListingsList = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        ///     Initializes the view model.
        /// </summary>
        /// <param name="initData">
        ///     The initialization data.
        /// </param>
        public override void Init(object initData) {
            base.Init(initData);

            _Logger.Log("HomeViewModelInit");
        }

        /// <summary>
        ///     Sorts the dispositions.
        /// </summary>
        /// <returns>Task.</returns>
        public Task<IEnumerable<ListingViewViewModel>> GetOrderedListingViewViewModelsAsync(
            IEnumerable<ListingSummary> listings,
            SortBy? sortBy) {
            // Only the null check and the building of the query run inside Task.Run. LINQ is
            // deferred, so the ordering, including the distance lookups, and the creation of each
            // ListingViewViewModel happen when the caller enumerates the result, for example in
            // ReplaceRange.
            return Task.Run(() => {
                // With null listings the result is an empty list rather than an exception, so the
                // caller shows no homes.
                if(listings == null) {
                    _Logger.Error("GetOrderedListingViewViewModelsAsync null Listings");
                    return new List<ListingViewViewModel>();
                }

                // The ordering follows the CurrentSort property. The sortBy argument is not read
                // here.
                switch(CurrentSort) {
                    case SortBy.PriceDesc:
                        return listings
                               .OrderByDescending(l => l.Price)
                               .Select(x => new ListingViewViewModel(_FavoritesRepository, _PlatformHelpers, x));

                    case SortBy.PriceAsc:
                        return listings
                               .OrderBy(l => l.Price)
                               .Select(x => new ListingViewViewModel(_FavoritesRepository, _PlatformHelpers, x));

                    case SortBy.FootageDesc:
                        return listings
                               .OrderByDescending(l => l.Footage)
                               .Select(x => new ListingViewViewModel(_FavoritesRepository, _PlatformHelpers, x));

                    // OrderBy computes each key once per listing, so DistanceFromUser is called
                    // once for every saved home on each enumeration.
                    case SortBy.Nearby:
                        return listings
                               .OrderBy(l => {
                                    var position = new Position(l.Coordinate.Latitude, l.Coordinate.Longitude);
                                    return _geolocationService.DistanceFromUser(position);
                                })
                               .Select(x => new ListingViewViewModel(_FavoritesRepository, _PlatformHelpers, x));

                    default:
                        return Favorites
                               .Select(x => new ListingViewViewModel(_FavoritesRepository, _PlatformHelpers, x));
                }
            });
        }

        /// <summary>
        ///     Saveds the home view model appearing.
        /// </summary>
        /// <param name="sender">
        ///     The sender.
        /// </param>
        /// <param name="e">
        ///     The <see cref="EventArgs" /> instance containing the event data.
        /// </param>
        [SuppressMessage("Microsoft.Usage", "CA2219:DoNotRaiseExceptionsInExceptionClauses", Justification = "Handled by crashes manager.")]
        [SuppressMessage(
            "Microsoft.Design",
            "CA1031:DoNotCatchGeneralExceptionTypes",
            Justification = "All exceptions are handled")]
        internal async void SavedHomesViewModel_OnAppearing(object sender, EventArgs e) {
            // Loading must finish before the empty-list text is chosen, because that text depends
            // on whether FavoriteListings has items.
            await PopulateFavorites();
            SetNoHomesSavedText();
            RaisePropertyChanged(nameof(UserName));
        }

        internal async void SavedHomesViewModel_OnDisappearing(object sender, EventArgs e) {
            await Task.Delay(0);
        }

        /// <summary>
        ///     Executes the change sort command.
        /// </summary>
        /// <returns>
        ///     A Task.
        /// </returns>
        [SuppressMessage("Microsoft.Usage", "CA2219:DoNotRaiseExceptionsInExceptionClauses", Justification = "Handled by crashes manager.")]
        [SuppressMessage(
            "Microsoft.Design",
            "CA1031:DoNotCatchGeneralExceptionTypes",
            Justification = "Handled by Crashes.TrackError")]
        private async Task ExecuteChangeFavoritesSortCommand() {
            // Perfect is left out of the choices. Each remaining SortBy value is shown once (the
            // enum's other names share its values), by its DisplayAttribute name.
            var sortOptions = Enum
                             .GetValues(typeof(SortBy))
                             .Cast<SortBy>()
                             .Distinct()
                             .Where(v => v != SortBy.Perfect)
                             .Select(v => v.GetAttribute<DisplayAttribute>().Name)
                             .ToArray();
            var actionSheetResults = await CoreMethods.DisplayActionSheet("Sort by:", "Cancel", null, sortOptions);

            // Any result other than "Cancel" is treated as a chosen label.
            if(actionSheetResults != null && actionSheetResults != "Cancel") {
                // The chosen label is mapped back to its enum value by matching
                // DisplayAttribute.Name on the public static fields of SortBy.
                var items = typeof(SortBy)
                           .GetFields(BindingFlags.Public | BindingFlags.Static)
                           .Select(f => new { f, attribute = Attribute.GetCustomAttribute(f, typeof(DisplayAttribute)) as DisplayAttribute })
                           .Where(a => a.attribute != null && a.attribute.Name == actionSheetResults)
                           .Select(a => (SortBy)a.f.GetValue(null));

                CurrentSortLabel = actionSheetResults;
                var list = items.ToList();

                // When no field's display name matches the result, the sort falls back to Newest.
                CurrentSort = list.Any() ? list.First() : SortBy.Newest;
                // The chosen sort is also stored in preferences as the search page sort.
                _Preferences.SearchPageSortBy = CurrentSort;

                var orderedList = await GetOrderedListingViewViewModelsAsync(Favorites, CurrentSort);
                // ReplaceRange keeps the same collection instance, so the FavoriteListings setter
                // does not run. The property is raised by hand on the next line.
                FavoriteListings.ReplaceRange(orderedList);
                RaisePropertyChanged(nameof(FavoriteListings));
            }
        }

        private async Task ExecuteSelectedFavoriteListViewTapped(DispositionId id) {
            await _NavigationService.GoToPage<DispositionDetailsViewModel>(id, false);
        }

        /// <summary>
        ///     Handles the favorites updated.
        /// </summary>
        /// <returns>Task.</returns>
        private async Task HandleFavoritesUpdated() {
            // Updates that arrive while the screen is inactive are ignored. Activation reloads the
            // list anyway through SavedHomeViewModel_ActiveChanged.
            if(IsActive) await PopulateFavorites();
        }

        /// <summary>
        ///     Handles the user has logged in.
        /// </summary>
        /// <returns>A Task.</returns>
        private async Task HandleUserHasLoggedIn() {
            await PopulateFavorites();
        }

        /// <summary>
        ///     Handles the user logged out.
        /// </summary>
        private void HandleUserLoggedOut() {
            // New instances are assigned instead of clearing the old ones, so the setters raise
            // their notifications and the bindings drop the old homes.
            FavoriteListings = new ObservableRangeCollection<ListingViewViewModel>();
            Favorites = new List<ListingSummary>();
            SetNoHomesSavedText();
            RaisePropertyChanged(nameof(ShowFavoriteListings));
        }

        /// <summary>
        ///     Populates the favorites.
        /// </summary>
        /// <returns>Task.</returns>
        [SuppressMessage("Microsoft.Usage", "CA2219:DoNotRaiseExceptionsInExceptionClauses", Justification = "Handled by crashes manager.")]
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes",
                         Justification = "Handled by Crashes.TrackError")]
        private async Task PopulateFavorites() {
            try {
                // A signed-out user gets the login modal and nothing is loaded. The finally block
                // still clears the busy flag.
                if(!IsLoggedIn()) {
                    await ShowLoginModalPageAsync(null);
                    return;
                }

                SetBusyFlag(true, "Loading Favorite Properties");

                var results = _FavoritesRepository.GetFavoriteListings();

                // With no results, Favorites, FavoritesAvailable and the visible list are all reset
                // to empty.
                if(results.Any()) {
                    Favorites = results;

                    var newData = results
                                 .Select(x => new ListingViewViewModel(_FavoritesRepository, _PlatformHelpers, x))
                                 .ToList();

                    FavoriteListings.ReplaceRange(newData);

                    // The count is formatted with group separators under the invariant culture, so
                    // 1234 becomes "1,234" on every device locale.
                    FavoritesAvailable = string.Format(CultureInfo.InvariantCulture, "{0:n0}", FavoriteListings.Count);
                }
                else {
                    // A new empty instance goes through the setter, which raises FavoriteListings
                    // and ShowFavoriteListings.
                    FavoriteListings = new ObservableRangeCollection<ListingViewViewModel>();
                    Favorites = results;
                    FavoritesAvailable = string.Format(CultureInfo.InvariantCulture, "{0:n0}", 0);
                }

                // This is needed after ReplaceRange, which does not pass through the
                // FavoriteListings setter.
                RaisePropertyChanged(nameof(ShowFavoriteListings));
            }
            catch(Exception ex) {
                _Logger.Error("PopulateFavorites failed", ex);
                SetBusyFlag(false);
            }
            finally {
                // The busy flag is cleared on every exit path, including the early return for
                // signed-out users and after a logged failure.
                SetBusyFlag(false);
            }
        }

        /// <summary>
        ///     Saveds the home view model active changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private async void SavedHomeViewModel_ActiveChanged(object sender, EventArgs e) {
            // This runs on every IsActive change, both activation and deactivation, and reloads in
            // each case.
            await PopulateFavorites();
            SetNoHomesSavedText();
            RaisePropertyChanged(nameof(UserName));
        }

        /// <summary>
        ///     Sets the text shown when the user has no saved homes.
        /// </summary>
        private void SetNoHomesSavedText() {
            // A signed-in user with saved homes gets null, so no message is shown. A signed-in
            // user with none sees only the no-homes text. A signed-out user always sees that text
            // followed by a blank line and the login prompt.
            if(IsLoggedIn()) { NoFavoritedHomesText = FavoriteListings.HasAny() ? null : AppResources.NoFavoriteHomesSaved; }
            else {
                NoFavoritedHomesText = AppResources.NoFavoriteHomesSaved
                                     + Environment.NewLine
                                     + Environment.NewLine
                                     + AppResources.AccountOverviewPageLoginPrompt;
            }
        }

        /// <summary>
        /// Setups the messaging.
        /// </summary>
        private void SetupMessaging() {
            // Each subscription is removed before it is added, so calling this more than once does
            // not register duplicate handlers for the same message.
            MessagingCenter.Unsubscribe<BaseViewModel>(this, "UserHasLoggedIn");
            MessagingCenter.Subscribe<BaseViewModel>(
                this,
                "UserHasLoggedIn",
                async (sender) => { await HandleUserHasLoggedIn(); });

            MessagingCenter.Unsubscribe<BaseViewModel>(this, "UserHasLoggedOut");
            MessagingCenter.Subscribe<BaseViewModel>(
                this,
                "UserHasLoggedOut",
                (sender) => { HandleUserLoggedOut(); });

            // The FavoritesUpdated message is only received when the sender is typed as
            // FavoritesRepository.
            MessagingCenter.Unsubscribe<FavoritesRepository>(this, "FavoritesUpdated");
            MessagingCenter.Subscribe<FavoritesRepository>(
                this,
                "FavoritesUpdated",
                async (sender) => { await HandleFavoritesUpdated(); });
        }
    }
}
