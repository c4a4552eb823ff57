using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using CustomerApp.Common.Interfaces;
using CustomerApp.Common.Models.Listings;
using Xamarin.Forms;

namespace CustomerApp.ViewModels
{
    /// <summary>
    /// Class FavoriteListingsViewModel.
    /// Extends the <see cref="BaseViewModel" />
    /// </summary>
    /// <seealso cref="BaseViewModel" />
    public class FavoriteListingsViewModel : BaseViewModel
    {
        #region Data Members

        /// <summary>
        /// The favorites service
        /// </summary>
        private readonly IFavorites _Favorites;

        /// <summary>
        /// The favorite listings collection
        /// </summary>
        private ObservableCollection<ListingSummary> _FavoriteListings;

        /// <summary>
        /// The selected listing
        /// </summary>
        private ListingSummary _SelectedFavorite;

        #endregion Data Members
        
        public FavoriteListingsViewModel(IFavorites favorites)
        {
            _Favorites = favorites ?? throw new ArgumentNullException(nameof(favorites));

            OpenFavoriteListingCommand = new Command(async () => await ExecuteOpenFavoriteListingCommand());
        }

        #region Command Properties

        /// <summary>
        /// Gets the open favorite listing command
        /// </summary>
        /// <value>The open favorite listing command.</value>
        public ICommand OpenFavoriteListingCommand { get; }
        #endregion Command Properties


        #region Bindable Properties

        /// <summary>
        /// Gets or sets the favorite listings.
        /// </summary>
        /// <value>The listings.</value>
        public ObservableCollection<ListingSummary> FavoriteListings
        {
            get => _FavoriteListings;

            set
            {
                if (Equals(FavoriteListings, value)) return;
                _FavoriteListings = value;
                // ShowList is derived from FavoriteListings, so it must be re-announced whenever
                // the collection is replaced. Adding or removing items inside the collection does
                // not raise this.
                RaisePropertyChanged(nameof(ShowList));
                RaisePropertyChanged(nameof(FavoriteListings));
            }
        }

        /// <summary>
        /// Gets or sets the selected listing.
        /// </summary>
        /// <value>The selected listing.</value>
        public ListingSummary SelectedFavorite
        {
            get => _SelectedFavorite;

            set
            {
                if (Equals(_SelectedFavorite, value)) return;
                _SelectedFavorite = value;
                RaisePropertyChanged(nameof(SelectedFavorite));
            }
        }

        /// <summary>
        /// Gets the flag indicating if the list should be shown.
        /// </summary>
        /// <value><c>true</c> if [show list]; otherwise, <c>false</c>.</value>
        public bool ShowList => FavoriteListings?.Count() > 0;

        #endregion Bindable Properties


        #region Overrides of BaseViewModel

        /// <inheritdoc />
        public override void Init(object initData)
        {
            base.Init(initData);
            // The favourites are read once on Init.
            LoadFavoriteListings();
        }

        /// <summary>
        /// Handles the <see cref="E:ViewIsAppearing" /> event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        protected override void ViewIsAppearing(object sender, EventArgs e)
        {
            // The favourites are read again every time the page appears, so the list is rebuilt
            // from the service on each visit.
            LoadFavoriteListings();

            base.ViewIsAppearing(sender, e);
        }

        #endregion Overrides of BaseViewModel


        #region Methods

        /// <summary>
        /// Loads the favorite listings.
        /// </summary>
        private void LoadFavoriteListings()
        {
            // If reading fails, the previous collection is kept and only the error is logged. The
            // busy flag is cleared in finally either way.
            SetBusyFlag();
            try
            {
                // Read the favorites
                FavoriteListings = new ObservableCollection<ListingSummary>(_Favorites.GetFavoriteListings());
            }
            catch (Exception ex)
            {
                _Logger.Error("Error loading favorite listings", ex);
            }
            finally
            {
                SetBusyFlag(false);
            }
        }

        #endregion Methods
        

        #region Command Handlers

        private async Task ExecuteOpenFavoriteListingCommand()
        {
            // SelectedFavorite must be set before this runs. Only the listing Id is passed to the
            // details page as its init data.
            await _NavigationService.GoToPage<DispositionDetailsViewModel>(SelectedFavorite.Id);
        }

        #endregion Command Handlers
    }
}
