/*
 * Lists the listings the user marked as interested. Init runs the load command, which reads the
 * stored interest requests, collects their disposition ids and fetches those listings in one
 * repository call. ShowList tells the view whether any listings arrived, and the open command
 * navigates to the details of SelectedListing.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Concrete.Mobile.Logging.Abstractions;
using CustomerApp.Common.Extensions;
using CustomerApp.Common.Interfaces;
using CustomerApp.Common.Models;
using CustomerApp.Common.Models.Listings;
using CustomerApp.Common.Models.Requests;
using CustomerApp.Pages;
using CustomerApp.Resx;
using CustomerApp.Services;
using FreshMvvmExtended;
using Xamarin.Forms;

namespace CustomerApp.ViewModels
{
    public class InterestedListingsViewModel : BaseViewModel
    {
        #region -- Private fields --

        private readonly IInterestedRepository _InterestedRepository;
        private readonly IListingRepository _ListingRepository;

        #endregion

        #region -- Public properties --

        private IEnumerable<ListingSummary> _interestedListings;
        public IEnumerable<ListingSummary> InterestedListings
        {
            get => _interestedListings;
            set
            {
                if (Equals(InterestedListings, value))
                {
                    return;
                }

                _interestedListings = value;
                // ShowList is derived from this property, so it is raised alongside it.
                RaisePropertyChanged(nameof(ShowList));
                RaisePropertyChanged(nameof(InterestedListings));
            }
        }

        private ListingSummary _selectedListing;
        public ListingSummary SelectedListing
        {
            get => _selectedListing;
            set
            {
                if (Equals(_selectedListing, value))
                {
                    return;
                }

                _selectedListing = value;
                RaisePropertyChanged(nameof(SelectedListing));
            }
        }

        /// <summary>
        /// Count() enumerates the sequence; a null or empty sequence gives false.
        /// </summary>
        public bool ShowList => InterestedListings != null && InterestedListings.Count() > 0;

        public ICommand OpenInterestedListingCommand { get; }
        public ICommand LoadInterestedListingsCommand { get; }

        #endregion

        #region -- Constructors --

        public InterestedListingsViewModel(IInterestedRepository interestedRepository, IListingRepository listingRepository)
        {
            _InterestedRepository = interestedRepository;
            _ListingRepository = listingRepository;

            OpenInterestedListingCommand = new Command(async () => await ExecuteOpenInterestedListingCommand());
            LoadInterestedListingsCommand = new Command(async () => await LoadInterestedListings());
        }

        #endregion

        #region -- Overrides --

        public override void Init(object initData)
        {
            base.Init(initData);
            // The command does not await the load, so Init returns before the listings arrive.
            LoadInterestedListingsCommand.Execute(null);
        }

        #endregion

        #region -- Private helpers --

        /// <summary>
        /// A missing or empty request set loads nothing. Listings are assigned only when the
        /// response has dispositions, so an empty response leaves any earlier list in place.
        /// Exceptions are logged, and finally always clears the busy flag.
        /// </summary>
        private async Task LoadInterestedListings()
        {
            SetBusyFlag();

            try
            {
                var request = _InterestedRepository.GetInterestedListings();
                if (request.IsNotNull() && request.Requests.HasAny())
                {
                    // Null entries are dropped before their ids are read; duplicate ids are passed
                    // on unchanged.
                    var ids = request.Requests
                        .Where(r => r.IsNotNull())
                        .Select(x => x.DispositionId).ToList();

                    var listingsByIdsRequest = new ListingsByIdsRequest { Ids = ids };
                    var response = await _ListingRepository.GetListingsByIds(listingsByIdsRequest);

                    if (response.IsNotNull() && response.Dispositions.HasAny())
                    {
                        InterestedListings = response.Dispositions;
                    }
                }
            }
            catch (System.Exception e)
            {
                _Logger.Error("Error loading interested listings", e);
            }
            finally
            {
                SetBusyFlag(false);
            }
        }

        private async Task ExecuteOpenInterestedListingCommand()
        {
            // Reads SelectedListing.Id, so the view must set SelectedListing before running this
            // command.
            await _NavigationService.GoToPage<DispositionDetailsViewModel>(SelectedListing.Id);
        }

        #endregion
    }
}
