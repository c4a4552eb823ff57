using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using CustomerApp.Common.Helpers;
using CustomerApp.Common.Interfaces;
using CustomerApp.Common.Models.InstantAccess;
using CustomerApp.Resx;
using Xamarin.Forms;

namespace CustomerApp.ViewModels
{
    /// <summary>
    /// Showings history page viewmodel
    /// </summary>
    public class ShowingsHistoryViewModel : BaseViewModel
    {
        private readonly IShowingsService _ShowingsService;

        IEnumerable<InstantAccessShowingRecord> _showings;

        InstantAccessShowingRecord _selectedShowing;

        /// <summary>
        /// Instantiates the showings history viewmodel.
        /// </summary>
        /// <param name="showingsService">The showings service to use for retrieving showings</param>
        /// <exception cref="ArgumentNullException">Any dependencies are null</exception>
        public ShowingsHistoryViewModel(IShowingsService showingsService)
        {
            _ShowingsService = showingsService
                ?? throw new ArgumentNullException(nameof(showingsService));

            // The command takes no parameter. It acts on whichever record SelectedShowing holds
            // when it runs.
            OpenShowingCommand = new Command(async () => await ExecuteOpenShowingCommand());
        }

        /// <summary>
        /// The command for opening the selected showing
        /// </summary>
        public System.Windows.Input.ICommand OpenShowingCommand { get; }

        /// <summary>
        /// Gets the collection of showings to display
        /// </summary>
        public IEnumerable<InstantAccessShowingRecord> Showings
        {
            get { return _showings; }
            set
            {
                // Assigning the same instance again raises no notifications.
                if (object.Equals(Showings, value)) return;

                _showings = value;

                // ShowList is computed from Showings and has no setter, so it must be re-raised
                // every time Showings changes.
                RaisePropertyChanged(nameof(ShowList));
                RaisePropertyChanged(nameof(Showings));
            }
        }

        /// <summary>
        /// Gets the selected showing
        /// </summary>
        public InstantAccessShowingRecord SelectedShowing
        {
            get { return _selectedShowing; }
            set
            {
                if (object.Equals(_selectedShowing, value)) return;

                _selectedShowing = value;

                RaisePropertyChanged(nameof(SelectedShowing));
            }
        }

        /// <summary>
        /// Gets whether or not to show the list of showings, or an empty view.
        /// </summary>
        public bool ShowList
        {
            get
            {
                var showings = Showings;
                // A null sequence (not loaded yet, or the load failed) and an empty one both give
                // false, so the view shows its empty state.
                if (showings == null) return false;

                // Count() enumerates the whole sequence on every read.
                return showings.Count() > 0;
            }
        }

        /// <summary>
        /// Loading method to load any or all necessary information needed. Initialize must be called if it is overrided for this to be used
        /// </summary>
        /// <param name="initData">Initialization object from the initialize call/navigation service</param>
        public override void Init(object initData)
        {
            base.Init(initData);

            _Logger.Log("ShowingsHistoryPageVisited", null);

            LoadShowings();
        }

        /// <summary>
        /// Runs synchronously on the caller's thread. On failure the error is only logged and
        /// Showings keeps its previous value, which is null on first load, so the empty view shows.
        /// The busy flag is cleared in finally so it never stays set.
        /// </summary>
        private void LoadShowings()
        {
            SetBusyFlag(true);
            try
            {
                Showings = _ShowingsService.GetShowings();
            }
            catch (Exception ex)
            {
                _Logger.Error("Error loading showings", ex);
            }
            finally
            {
                SetBusyFlag(false);
            }
        }

        private async Task ExecuteOpenShowingCommand()
        {
            // Expects the list selection to have set SelectedShowing. Its DispositionId is both
            // logged and passed as the parameter to DispositionDetailsViewModel.
            _Logger.Log("ShowingsHistoryPageShowingTapped", new Dictionary<string, string>()
            {
                { "ShowingTapped", SelectedShowing.DispositionId.ToString() }
            });
            await _NavigationService.GoToPage<DispositionDetailsViewModel>(SelectedShowing.DispositionId);
        }
    }
}
