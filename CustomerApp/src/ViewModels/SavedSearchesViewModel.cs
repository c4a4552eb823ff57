/*
 * Shows the signed-in customer's saved searches and lets them delete one after a confirmation
 * popup, edit one, or load one into the listings tab. The constructor binds the three commands to
 * private handlers. Loading a search first resolves a boundary from its city and state, then
 * converts the search into listing filters and sends them out through the messaging service. The
 * collection is refreshed when the page appears and on login and "Saved Searches Updated"
 * messages, and is emptied on logout. NoResultsText is recomputed from the collection and the
 * login state.
 */
using AsyncAwaitBestPractices.MVVM;
using CustomerApp.Common.Converters;
using CustomerApp.Common.Extensions;
using CustomerApp.Common.Interfaces;
using CustomerApp.Common.Models;
using CustomerApp.Common.Models.CustomerProfile;
using CustomerApp.Helpers;
using CustomerApp.Resx;
using FormsToolkit;
using MvvmHelpers;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace CustomerApp.ViewModels
{
    public class SavedSearchesViewModel : BaseViewModel
    {
        private readonly ICustomerApiService _customerApiService;
        private readonly IMessagingService _messagingService;
        private readonly IPlaces _places;

        /// <summary>
        /// Throws ArgumentNullException if any dependency is null, and wires the commands, page
        /// events and message subscriptions before the page can first appear.
        /// </summary>
        public SavedSearchesViewModel(ICustomerApiService customerApiService, IMessagingService messagingService, IPlaces places)
        {
            _customerApiService = customerApiService ?? throw new ArgumentNullException(nameof(customerApiService));
            _messagingService = messagingService ?? throw new ArgumentNullException(nameof(messagingService));
            _places = places ?? throw new ArgumentNullException(nameof(places));

            LoadSavedSearchCommand = new AsyncCommand<SavedSearchResponse>(LoadSavedSearchAsync);
            EditSavedSearchCommand = new AsyncCommand<SavedSearchResponse>(EditSavedSearchAsync);
            DeleteSavedSearchCommand = new AsyncCommand<SavedSearchResponse>(DeleteSavedSearchAsync);

            OnAppearing += SavedSearchesViewModel_OnAppearing;
            OnDisappearing += SavedSearchesViewModel_OnDisappearing;

            SetupMessaging();
        }

        public IAsyncCommand<SavedSearchResponse> DeleteSavedSearchCommand { get; }

        public IAsyncCommand<SavedSearchResponse> EditSavedSearchCommand { get; }

        public IAsyncCommand<SavedSearchResponse> LoadSavedSearchCommand { get; }

        /// <summary>
        /// The setter goes through the private _noResultsText property, which stores the value in
        /// noResultsText; the ordinal comparison skips notification when the text is unchanged.
        /// </summary>
        public string NoResultsText
        {
            get => _noResultsText;
            set
            {
                if (string.Equals(NoResultsText, value, StringComparison.Ordinal))
                {
                    return;
                }
                _noResultsText = value;
                RaisePropertyChanged(nameof(NoResultsText));
            }
        }

        /// <summary>
        /// Refreshes and logout replace this collection with a new instance, so bindings get a
        /// PropertyChanged, while a deletion removes the item from the current instance in place.
        /// </summary>
        public ObservableRangeCollection<SavedSearchResponse> SavedSearches
        {
            get => _savedSearches;
            set
            {
                if (Equals(SavedSearches, value))
                {
                    return;
                }
                _savedSearches = value;
                RaisePropertyChanged(nameof(SavedSearches));
            }
        }

        private string _noResultsText
        {
            get => noResultsText;
            set
            {
                if (string.Equals(noResultsText, value, StringComparison.Ordinal))
                {
                    return;
                }
                noResultsText = value;
                RaisePropertyChanged(nameof(NoResultsText));
                RaisePropertyChanged(nameof(_noResultsText));
            }
        }

        private ObservableRangeCollection<SavedSearchResponse> _savedSearches;

        private string noResultsText;

        /// <summary>
        /// Needs a logged-in user; otherwise it shows the login modal and returns without calling
        /// the API or touching SavedSearches. API exceptions are logged and swallowed, and the
        /// finally block always clears the busy flag, so a failed call does not leave the page
        /// busy.
        /// </summary>
        internal async Task GetSavedSearchesAsync()
        {
            if (!IsLoggedIn())
            {
                await ShowLoginModalPageAsync();
                return;
            }

            try
            {
                SetBusyFlag(true, message: "Loading Saved Searches");
                var savedSearchResult = await _customerApiService.GetSavedSearchesAsync();
                // When HasAny is false, the existing collection is kept rather than replaced with
                // an empty one.
                if (savedSearchResult.HasAny())
                {
                    SavedSearches = new ObservableRangeCollection<SavedSearchResponse>(savedSearchResult);
                }
            }
            catch (Exception ex)
            {
                _Logger.Error("GetSavedSearchesAsync failed", ex);
            }
            finally
            {
                SetBusyFlag(false);
            }
        }

        /// <summary>
        /// Runs as the confirmation popup's callback. The API is called only when the answer is
        /// true and the search is not null, and the item is removed locally only if the returned
        /// error string is null or empty. The user's answer is returned unchanged whatever the
        /// outcome: for example, shouldDelete true with an API error still returns true.
        /// </summary>
        internal async Task<bool> HandleShouldDeleteConfirmationAsync(bool shouldDelete, SavedSearchResponse savedSearchResponse)
        {
            if (shouldDelete && savedSearchResponse.IsNotNull())
            {
                try
                {
                    SetBusyFlag(true, message: "Deleting Saved Search");
                    var error = await _customerApiService.DeleteSavedSearchAsync(savedSearchResponse.Id);
                    if (error.IsNullOrEmpty())
                    {
                        SavedSearches.Remove(savedSearchResponse);
                        _Logger.Log("SavedSearch_Deleted", new Dictionary<string, string>()
                        {
                            ["savedSearchId"] = savedSearchResponse.Id.ToString()
                        });
                    }
                }
                catch (Exception ex)
                {
                    _Logger.Error($"{nameof(DeleteSavedSearchAsync)} failed for Id {savedSearchResponse?.Id}", ex);
                }
                finally
                {
                    SetBusyFlag(false);
                }
            }
            return shouldDelete;
        }

        /// <summary>
        /// When logged in, the text is null if any searches exist and the plain no-results message
        /// otherwise. When logged out, it is always that message followed by a blank line and the
        /// login prompt.
        /// </summary>
        internal void SetNoResultsText()
        {
            if (IsLoggedIn())
            {
                NoResultsText = SavedSearches.HasAny() ? null : AppResources.SavedSearchNoResults;
            }
            else
            {
                NoResultsText = $"{AppResources.SavedSearchNoResults}{Environment.NewLine}{Environment.NewLine}{AppResources.AccountOverviewPageLoginPrompt}";
            }
        }

        /// <summary>
        /// Nothing is deleted here; deletion happens only in the callback, after the user answers
        /// the popup.
        /// </summary>
        private async Task DeleteSavedSearchAsync(SavedSearchResponse savedSearchResponse)
        {
            await _PopupService.DisplayConfirmationPopup(AppResources.SavedSearchDeleteTitle, AppResources.SavedSearchDeleteMessage, AppResources.ButtonDelete, AppResources.ButtonCancel,
            async (shouldDelete) =>
            {
                return await HandleShouldDeleteConfirmationAsync(shouldDelete, savedSearchResponse);
            });
        }

        private async Task EditSavedSearchAsync(SavedSearchResponse savedSearchResponse)
        {
            _Logger.Log("SavedSearch_Edit_Selected");
            await ShowFiltersForEdit(savedSearchResponse);
        }

        /// <summary>
        /// Both city and state must be non-empty; otherwise this logs and returns null, which
        /// LoadSavedSearchAsync treats as a load failure.
        /// </summary>
        private async Task<Boundary> GetBoundaryForSavedSearch(SavedSearchResponse savedSearchResponse)
        {
            if (savedSearchResponse.City.IsNullOrEmpty() || savedSearchResponse.State.IsNullOrEmpty())
            {
                _Logger.Error($"{nameof(GetBoundaryForSavedSearch)} Error. Unable to find City, St for SavedSearch ${savedSearchResponse?.Id}");
                return null;
            }

            return await _places.GetBoundaryFromCityStateAsync(savedSearchResponse.City, savedSearchResponse.State, ApiHelper.GooglePlacesApiKey);
        }

        /// <summary>
        /// A null boundary stops the load with an error alert, before any navigation or message.
        /// </summary>
        private async Task LoadSavedSearchAsync(SavedSearchResponse savedSearchResponse)
        {
            var boundary = await GetBoundaryForSavedSearch(savedSearchResponse);
            if (boundary.IsNull())
            {
                _Logger.Error($"{nameof(LoadSavedSearchAsync)} Error. Unable to get Boundary for SavedSearch ${savedSearchResponse?.Id}");

                await _PopupService.DisplayAlertPopup(
                        AppResources.SavedSearchLoadErrorTitle,
                        AppResources.ButtonOk,
                        AppResources.SavedSearchLoadErrorMessage);
                return;
            }
            
            // City and ZipCode are cleared after conversion, so the sent filters locate the search
            // by the resolved boundary alone.
            var listingsFilters = ListingsFiltersConverter.ToListingFilters(savedSearchResponse);
            listingsFilters.Boundary = boundary;
            listingsFilters.City = null;
            listingsFilters.ZipCode = null;

            // Switches to the listings tab first, then sends the filters under the
            // "LoadSavedSearchInListings" key.
            _NavigationService.GoToListingsTab();

            _messagingService.SendMessage<ListingsFilters>("LoadSavedSearchInListings", listingsFilters);
        }

        /// <summary>
        /// Declared async void because it is an event handler. NoResultsText is set only after the
        /// fetch finishes, so it reflects the refreshed collection.
        /// </summary>
        private async void SavedSearchesViewModel_OnAppearing(object sender, EventArgs e)
        {
            await GetSavedSearchesAsync();
            SetNoResultsText();
        }

        private async void SavedSearchesViewModel_OnDisappearing(object sender, EventArgs e)
        {
            await Task.Delay(0);
        }

        /// <summary>
        /// Each key is unsubscribed before its handler is subscribed. Login and "Saved Searches
        /// Updated" both reload from the API, and the login handler does not recompute
        /// NoResultsText.
        /// </summary>
        private void SetupMessaging()
        {
            _messagingService.Unsubscribe("UserHasLoggedIn");
            _messagingService.Unsubscribe("UserHasLoggedOut");
            _messagingService.Subscribe("UserHasLoggedIn", async (service) =>
            {
                await GetSavedSearchesAsync();
            });
            // Logout makes no API call; it swaps in an empty collection and sets the logged-out
            // text.
            _messagingService.Subscribe("UserHasLoggedOut", service =>
            {
                SavedSearches = new ObservableRangeCollection<SavedSearchResponse>();
                SetNoResultsText();
            });

            _messagingService.Unsubscribe("Saved Searches Updated");
            _messagingService.Subscribe("Saved Searches Updated", async (service) =>
            {
                await GetSavedSearchesAsync();
            });
        }
    }
}
