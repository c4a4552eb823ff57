using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Concrete.Mobile.Logging.Abstractions;
using CustomerApp.Common.Extensions;
using CustomerApp.Common.Interfaces;
using CustomerApp.Common.Models;
using CustomerApp.Common.Models.Enums;
using CustomerApp.Common.Models.InstantAccess;
using CustomerApp.Common.Models.Listings;
using CustomerApp.Common.Models.Requests;
using CustomerApp.Helpers;
using CustomerApp.Helpers.Enums;
using CustomerApp.Pages;
using CustomerApp.Resx;
using CustomerApp.Services;
using FreshMvvmExtended;
using MvvmHelpers;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace CustomerApp.ViewModels
{
    public class InstantAccessViewModel : BaseViewModel
    {
        #region -- Private fields --

        private readonly IAuthenticationService _authenticationService;
        private readonly ICustomerApiService _Api;
        private readonly IFavorites _FavoritesRepository;
        private readonly IInstantAccessService _InstantAccessService;
        private readonly IPlatformHelpers _PlatformHelpers;
        private readonly IOpportunitiesApiService _opportunitiesApiService;
        private readonly IListingRepository _listingRepository;
        private readonly IShowingsService _ShowingsService;

        /// <summary>
        /// Written only by GetShowingsKeyAsync after a successful key response, so it stays null
        /// until a let-me-in run gets that far; UnlockDoorAsync and HandleConfirmationApiCallAsync
        /// both send whatever it currently holds.
        /// </summary>
        private string _showingsKey;
		/// <summary>
		/// Re-entry guard for ExecuteLetMeInCommand; every returning path of that method clears it,
		/// either directly or through HandleInstantAccessFailure, and volatile makes each read see
		/// the latest write.
		/// </summary>
		private volatile bool _isSubmittingIaRequest;
        #endregion

        #region -- Public properties --

        private bool _isFromListingDetails;
        /// <summary>
        /// True only when Init received a non-empty description, which ExecuteImInCommand uses to
        /// choose between going back and replacing the page.
        /// </summary>
        private bool IsFromListingDetails
        {
            get => _isFromListingDetails;
            set
            {
                if (_isFromListingDetails == value)
                {
                    return;
                }

                _isFromListingDetails = value;
                RaisePropertyChanged(nameof(IsFromListingDetails));
            }
        }

        private int _instantAccessAttempts;
        /// <summary>
        /// Counts failed let-me-in runs since the view last appeared; HandleInstantAccessFailure
        /// hides the click-to-open button once this reaches 2.
        /// </summary>
        public int InstantAccessAttempts
        {
            get => _instantAccessAttempts;
            set
            {
                if (_instantAccessAttempts == value)
                {
                    return;
                }

                _instantAccessAttempts = value;
                RaisePropertyChanged(nameof(InstantAccessAttempts));
            }
        }

        private bool _showClickToOpenButton;
        public bool ShowClickToOpenButton
        {
            get => _showClickToOpenButton;
            set
            {
                if (_showClickToOpenButton == value)
                {
                    return;
                }

                _showClickToOpenButton = value;
                RaisePropertyChanged(nameof(ShowClickToOpenButton));
            }
        }

        private bool _showImInButton;
        public bool ShowImInButton
        {
            get => _showImInButton;
            set
            {
                if (_showImInButton == value)
                {
                    return;
                }

                _showImInButton = value;
                RaisePropertyChanged(nameof(ShowImInButton));
            }
        }

        private bool _showHavingTroubleButton;
        public bool ShowHavingTroubleButton
        {
            get => _showHavingTroubleButton;
            set
            {
                if (_showHavingTroubleButton == value)
                {
                    return;
                }

                _showHavingTroubleButton = value;
                RaisePropertyChanged(nameof(ShowHavingTroubleButton));
            }
        }

        private string _listingDescription;
        public string ListingDescription
        {
            get => _listingDescription;
            set
            {
                if (string.Equals(_listingDescription, value))
                {
                    return;
                }

                _listingDescription = value;
                RaisePropertyChanged(nameof(ListingDescription));
            }
        }

        private bool _showUserSafetyModal;
        public bool ShowUserSafetyModal
        {
            get => _showUserSafetyModal;
            set
            {
                if (_showUserSafetyModal == value)
                {
                    return;
                }

                _showUserSafetyModal = value;
                RaisePropertyChanged(nameof(ShowUserSafetyModal));
            }
        }

        private ListingSummary _listingSummary;
        public ListingSummary ListingSummary
        {
            get => _listingSummary;
            set
            {
                if (Equals(_listingSummary, value))
                {
                    return;
                }

                _listingSummary = value;
                RaisePropertyChanged(nameof(ListingSummary));
            }
        }

        /// <summary>
        /// Starts as an empty collection so Init can call ReplaceRange on it without a null check.
        /// </summary>
        private ObservableRangeCollection<ListingViewViewModel> _listingCollection = new ObservableRangeCollection<ListingViewViewModel>();
        public ObservableRangeCollection<ListingViewViewModel> ListingCollection
        {
            get => _listingCollection;
            set
            {
                if (Equals(ListingCollection, value))
                {
                    return;
                }

                _listingCollection = value;
                RaisePropertyChanged(nameof(ListingCollection));
            }
        }

        /// <summary>
        /// Private because only Init executes it, and only when the preference asks for the safety
        /// modal.
        /// </summary>
        private ICommand LoadSafetyModal { get; }
        public ICommand LetMeInCommand { get; }
        public ICommand ImHavingTroubleCommand { get; }
        public ICommand ImInCommand { get; }

        #endregion

        #region -- Constructors --

        public InstantAccessViewModel(ICustomerApiService api, IPlatformHelpers platformHelpers, IFavorites favoritesRepository, IInstantAccessService instantAccessService, IAuthenticationService authenticationService, IOpportunitiesApiService opportunitiesApiService, IListingRepository listingRepository, IShowingsService showingsService)
        {
            _Api = api ?? throw new ArgumentNullException(nameof(api));
            _authenticationService = authenticationService ?? throw new ArgumentNullException(nameof(authenticationService));
            _PlatformHelpers = platformHelpers ?? throw new ArgumentNullException(nameof(platformHelpers));
            _FavoritesRepository = favoritesRepository ?? throw new ArgumentNullException(nameof(favoritesRepository));
            _InstantAccessService = instantAccessService ?? throw new ArgumentNullException(nameof(instantAccessService));
            _opportunitiesApiService = opportunitiesApiService ?? throw new ArgumentNullException(nameof(opportunitiesApiService));
            _listingRepository = listingRepository ?? throw new ArgumentNullException(nameof(listingRepository));
            _ShowingsService = showingsService ?? throw new ArgumentNullException(nameof(showingsService));

            // Each Command runs its async lambda without the caller awaiting it, so taps can
            // overlap; only the let-me-in path guards against that with _isSubmittingIaRequest.
            LoadSafetyModal = new Command(async () => await ExecuteLoadSafetyModal());
            LetMeInCommand = new Command(async () => await ExecuteLetMeInCommand());
            ImHavingTroubleCommand = new Command(async () => await ExecuteImHavingTroubleCommand());
            ImInCommand = new Command(async () => await ExecuteImInCommand());
        }

        #endregion
        #region -- Overrides --

        /// <summary>
        /// Being async void, Init returns to its caller at the first await, before the listing
        /// fields are set.
        /// </summary>
        public override async void Init(object initData)
        {
            await base.InitAsync(initData);
            if (initData is InstantAccessData model)
            {
                ListingSummary = model.ListingSummary;
                ListingCollection.ReplaceRange(new List<ListingViewViewModel>
                {
                    new ListingViewViewModel(_FavoritesRepository, _PlatformHelpers, ListingSummary)
                });
                ListingDescription = model.ListingDescription;
                // A description passed in, such as "Two-bed", gives true; null or "" gives false,
                // and ViewIsAppearingAsync will then fetch one.
                IsFromListingDetails = !string.IsNullOrEmpty(ListingDescription);
                ShowUserSafetyModal = _Preferences.ShowUserSafetyModal;
                if (ShowUserSafetyModal)
                {
                    LoadSafetyModal.Execute(null);
                }
            }
            else
            {
                // A payload of any other type cannot fill the page, so the view goes back without
                // animation.
                await _NavigationService.GoBack(false);
            }
        }

        protected override async Task ViewIsAppearingAsync(object sender, EventArgs e)
        {
            await base.ViewIsAppearingAsync(sender, e);

            // Resets the page to its starting state on each appearance: no attempts, only the
            // click-to-open button shown.
            InstantAccessAttempts = 0;
            ShowClickToOpenButton = true;
            ShowImInButton = false;
            ShowHavingTroubleButton = false;

            if (string.IsNullOrEmpty(ListingDescription))
            {
                // Skipped when Init already supplied a description, which avoids the repository
                // call.
                await GetListingDescription();
            }
        }

        #endregion

        #region -- Private helpers --

        /// <summary>
        /// Looks up the listing by the string form of ListingSummary.Id; a result with no Value
        /// leaves ListingDescription null, so the fetch is repeated on the next appearance.
        /// </summary>
        private async Task GetListingDescription()
        {
            SetBusyFlag();

            var dispo = await _listingRepository.GetListingById(ListingSummary.Id.ToString());
            ListingDescription = dispo.Value?.Description;

            SetBusyFlag(false);
        }

        private async Task ExecuteLoadSafetyModal()
        {
            // The resolver returns the page bound to UserSafetyModalViewModel; the cast throws
            // InvalidCastException if that page is not a UserSafetyModalPage.
            var userSafetyModalPage = (UserSafetyModalPage) FreshViewModelResolver.ResolveViewModel<UserSafetyModalViewModel>();
            await _PopupService.ShowPopup(userSafetyModalPage);
        }

        private async Task ExecuteImHavingTroubleCommand()
        {
            // The callback returns false on cancel without dialing, and otherwise opens the phone
            // dialer and returns true.
            await _PopupService.DisplayConfirmationPopup("800-555-0100", AppResources.MessageInstantAccessHavingTrouble, AppResources.ButtonCall, AppResources.ButtonCancel, async (value) =>
            {
                if (!value)
                {
                    // User selected cancel
                    return false;
                }

                await _PlatformHelpers.OpenInPhone("18005550100");

                return true;
            });

            // Runs after the popup whatever the user chose, so NeedHelpOpeningDoor is recorded and
            // the tap is logged even on cancel.
            await HandleConfirmationApiCallAsync(ShowingStatus.NeedHelpOpeningDoor);

            _Logger.Log("InstantAccess_ClickToOpen_HelpTapped", new Dictionary<string, string>
            {
                { "dispositionId", ListingSummary.Id.Id }
            });
        }

        private async Task ExecuteLetMeInCommand()
        {
            if(_isSubmittingIaRequest)
			{
				return;
			}

			_isSubmittingIaRequest = true;
            SetBusyFlag();

			// Short-circuiting keeps Id from being read when ListingSummary is null; this case
			// goes through the failure handler, so it counts as an attempt and shows the help
			// button.
			if (ListingSummary == null || string.IsNullOrEmpty(ListingSummary.Id.Id))
			{
				_Logger.Log("InstantAccess_Error_MissingListingSummary");
				await HandleInstantAccessFailure(InstantAccessAvailability.Error);
				return;
			}

			// This rejection and the distance rejection below do not count as attempts, so they
			// clear the guard and busy flag themselves.
			if (_SettingsService.IsMockLocation)
			{
				await _PopupService.DisplayAlertPopup(AppResources.TitleUhOh, AppResources.ButtonOk, AppResources.MessageInstantAccessMockLocation);
				_isSubmittingIaRequest = false;
				SetBusyFlag(false);
				return;
			}

			// Compares the device position with the listing coordinate converted to a map
			// position.
			if (!_InstantAccessService.IsInCodeDistance(ListingSummary.Coordinate.ToMapPosition()))
			{
				await _PopupService.DisplayAlertPopup(AppResources.TitleTooFar, AppResources.ButtonOk, AppResources.MessageInstantAccessTooFar);
				_isSubmittingIaRequest = false;
				SetBusyFlag(false);
				return;
			}

            // Each remote step returns an availability, and only Available moves on; for example,
            // NotAvailable here gives a failure popup, sets attempts to 1 and shows the help
            // button.
            var availability = await CheckAvailabilityAsync();
            if (availability != InstantAccessAvailability.Available)
            {
                await HandleInstantAccessFailure(availability);
                return;
            }

            availability = await GetShowingsKeyAsync();
            if (availability != InstantAccessAvailability.Available)
            {
                await HandleInstantAccessFailure(availability);
                return;
            }

            // Runs only after GetShowingsKeyAsync has stored _showingsKey, which the unlock
            // request carries.
            availability = await UnlockDoorAsync();
            if (availability != InstantAccessAvailability.Available)
            {
                await HandleInstantAccessFailure(availability);
                return;
            }

            ShowClickToOpenButton = false;
            ShowImInButton = true;
            ShowHavingTroubleButton = true;

            // Cleared before the success popup is awaited, so the busy state does not last while
            // the popup is open.
            _isSubmittingIaRequest = false;
            SetBusyFlag(false);

            await _PopupService.DisplayInstantAccessSuccessPopup();

            _Logger.Log("InstantAccess_ClickToOpen_Success", new Dictionary<string, string>
            {
                { "dispositionId", ListingSummary.Id.Id }
            });
        }

        private async Task ExecuteImInCommand()
        {
            // Records the Confirmed status first, then leaves the page.
            await HandleConfirmationApiCallAsync(ShowingStatus.Confirmed);

            if (IsFromListingDetails)
            {
                await _NavigationService.GoBack(false);
                return;
            }

            // Replacing rather than pushing means going back from the details page does not return
            // here.
            await _NavigationService.ReplacePage<DispositionDetailsViewModel>(ListingSummary.Id, false);
        }

        /// <summary>
        /// Maps an error body to an availability by parsing it as an OData error and reading the
        /// code of its first detail, so a code of "NotAvailable" gives NotAvailable. If
        /// Enum.TryParse fails, its result is ignored and the enum's zero value is returned. Any
        /// exception while parsing is logged, and that case and a body without details both fall
        /// back to Error.
        /// </summary>
        private InstantAccessAvailability HandleShowingKeyErrorParsing(string response)
        {
            try
            {
                var parsedResponse = JsonConvert.DeserializeObject<Common.Models.Responses.ODataError.ODataErrorResponse>(response);

                if (parsedResponse.Error != null && !parsedResponse.Error.Details.IsNullOrEmpty())
                {
                    Enum.TryParse(parsedResponse.Error.Details.First().Code, out InstantAccessAvailability parsedEnum);
                    return parsedEnum;
                }
            }
            catch (Exception ex)
            {
                _Logger.Error("Error parsing RetrieveInstantAccessKeyAsync ODataErrorResponse", ex);
            }

            return InstantAccessAvailability.Error;
        }

        /// <summary>
        /// Shows the friendly text for the reason and logs it, then counts the attempt. The first
        /// failure sets attempts to 1 and keeps click-to-open visible; the second sets it to 2 and
        /// hides it. The guard is cleared last, so taps while the popup is open are still ignored.
        /// </summary>
        private async Task HandleInstantAccessFailure(InstantAccessAvailability availability)
        {
            var unavailabilityReason = availability.GetFriendlyText();
            await _PopupService.DisplayAlertPopup(AppResources.TitleInstantAccessNotAvailable, AppResources.StringOK, unavailabilityReason);

            _Logger.Log("InstantAccess_ClickToOpen_Failure", new Dictionary<string, string>
            {
                { "dispositionId", ListingSummary?.Id.Id ?? string.Empty },
                { "reason", availability.ToString() }
            });

            InstantAccessAttempts++;
            ShowHavingTroubleButton = true;

            if (InstantAccessAttempts >= 2)
            {
                ShowClickToOpenButton = false;
            }

            _isSubmittingIaRequest = false;
            SetBusyFlag(false);
        }

        /// <summary>
        /// A missing summary or id yields Error without a service call; new CancellationToken() is
        /// a token that is never cancelled.
        /// </summary>
        private Task<InstantAccessAvailability> CheckAvailabilityAsync()
        {
            return ListingSummary?.Id == null
                ? Task.FromResult(InstantAccessAvailability.Error)
                : _InstantAccessService.CheckInstantAvailabilityAsync(ListingSummary.Id, new CancellationToken());
        }

        /// <summary>
        /// On failure, logs the raw body and maps it through HandleShowingKeyErrorParsing. On
        /// success, stores the key before CreateShowing so the local showing record and the later
        /// calls share it.
        /// </summary>
        private async Task<InstantAccessAvailability> GetShowingsKeyAsync()
        {
            var (responseCode, response) = await _Api.RetrieveInstantAccessKeyAsync(new InstantAccessRequest { DispositionId = ListingSummary.Id.Id }, new CancellationToken());
            if (responseCode != ResponseCode.Success)
            {
                _Logger.Log("InstantAccess_Error_GetShowingsKey", new Dictionary<string, string>
                {
                    { "dispositionId", ListingSummary.Id.Id },
                    { "error", response }
                });
                return HandleShowingKeyErrorParsing(response);
            }
            var result = JsonConvert.DeserializeObject<InstantAccessResponse>(response);
            _showingsKey = result.InstantAccessKey;
            await _ShowingsService.CreateShowing(_showingsKey, ListingSummary);
            return InstantAccessAvailability.Available;
        }

        /// <summary>
        /// Sends the current access token as a bearer value together with the stored key. A
        /// successful call still fails when the response reports the door locked; otherwise the
        /// showing moves to OpeningDoor.
        /// </summary>
        private async Task<InstantAccessAvailability> UnlockDoorAsync()
        {
            var accessToken = await _authenticationService.GetAccessToken();
            var (responseCode, response) = await _opportunitiesApiService.InstantAccessUnlockDoorAsync(new InstantAccessUnlockRequest { Token = $"Bearer {accessToken}", ShowingKey = _showingsKey });
            if (responseCode == ResponseCode.Success)
            {
                var result = JsonConvert.DeserializeObject<InstantAccessUnlockResponse>(response);
                if (result.DoorIsLocked)
                {
                    _Logger.Log("InstantAccess_Error_UnlockDoor_DoorIsLocked", new Dictionary<string, string>
                    {
                        { "dispositionId", ListingSummary.Id.Id }
                    });
                    return InstantAccessAvailability.NotAvailable;
                }

                await _ShowingsService.UpdateShowingStatus(_showingsKey, ShowingStatus.OpeningDoor);
                return InstantAccessAvailability.Available;
            }

            // Unlike the key step, a failed unlock does not parse the body: it is only logged when
            // non-empty, and the result is always NotAvailable.
            if (!string.IsNullOrEmpty(response))
            {
                _Logger.Log("InstantAccess_Error_UnlockDoor", new Dictionary<string, string>
                {
                    { "dispositionId", ListingSummary.Id.Id },
                    { "error", response }
                });
            }

            return InstantAccessAvailability.NotAvailable;
        }

        /// <summary>
        /// Updates the local showing status first, then sends a patch-style replace of
        /// /showingStatus carrying the enum name, so Confirmed is sent as "Confirmed".
        /// </summary>
        private async Task HandleConfirmationApiCallAsync(ShowingStatus showingStatus)
        {
            await _ShowingsService.UpdateShowingStatus(_showingsKey, showingStatus);

            await _opportunitiesApiService.ConfirmInstantAccessShowingAsync(new ConfirmInstantAccessShowingRequest
            {
                ShowingKey = _showingsKey,
                Payloads = new[]
                {
                    new Payload
                    {
                        op = "replace",
                        path = "/showingStatus",
                        value = showingStatus.ToString()
                    }
                }
            });
        }

        #endregion
    }
}
