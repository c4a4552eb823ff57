/*
 * Backs a form for sending a contact request about one listing. Init takes a Listing, shows it as
 * a summary in a one-item collection and prefills the contact fields from stored user info. The
 * submit command checks the fields in a fixed order and builds a ContactRequest from the listing,
 * the form, device info and the current position, if known. It stops early if interest in the
 * listing was already recorded. On success it logs, shows a toast, clears the text fields and
 * navigates back.
 */
using System;
using System.Threading.Tasks;
using AsyncAwaitBestPractices.MVVM;
using CustomerApp.Common;
using CustomerApp.Common.Interfaces;
using CustomerApp.Common.Models;
using CustomerApp.Common.Models.Listings;
using CustomerApp.Resx;
using MvvmHelpers;
using ModelMapper = CustomerApp.Common.Helpers.ModelMapper;

namespace CustomerApp.ViewModels
{
    public class InterestedViewModel : BaseViewModel
    {
        #region Constructors

        /// <summary>
        /// Every dependency is required; a null argument throws ArgumentNullException before any
        /// field is set.
        /// </summary>
        public InterestedViewModel(
            IInterestedRepository interestedRepository,
            IFavorites favoritesRepository,
            IInstantAccessService instantAccessService,
            IAuthenticationService authenticationService,
            IPlatformHelpers platformHelpers)
        {
            _InterestedRepository = interestedRepository ?? throw new ArgumentNullException(nameof(interestedRepository));
            _FavoritesRepository = favoritesRepository ?? throw new ArgumentNullException(nameof(favoritesRepository));
            _InstantAccessService = instantAccessService ?? throw new ArgumentNullException(nameof(instantAccessService));
            _AuthenticationService = authenticationService ?? throw new ArgumentNullException(nameof(authenticationService));
            _PlatformHelpers = platformHelpers ?? throw new ArgumentNullException(nameof(platformHelpers));

            // Created once, so bindings always see the same command instance; it runs
            // ExecuteSubmitCommand asynchronously.
            SubmitCommand = new AsyncCommand(ExecuteSubmitCommand);
        }

        #endregion

        #region Fields
        private readonly IAuthenticationService _AuthenticationService;
        private readonly IFavorites _FavoritesRepository;
        private readonly IInstantAccessService _InstantAccessService;
        private readonly IInterestedRepository _InterestedRepository;
        private readonly IPlatformHelpers _PlatformHelpers;
        private ListingSummary _Listing;
        private string _Email;
        private string _PhoneNumber;
        private string _FirstName;
        private string _LastName;
        private bool _WorkingWithRealtor;
        private bool _ThinkingOfMakingOffer;
        private bool _InterestedInSelling;
        private string _Image;

        /// <summary>
        /// Created up front so Init can call ReplaceRange without a null check; Init swaps the
        /// items rather than the collection object.
        /// </summary>
        private ObservableRangeCollection<ListingViewViewModel> _ListingCollection = new ObservableRangeCollection<ListingViewViewModel>();
        #endregion

        #region Public Properties

        public IAsyncCommand SubmitCommand { get; }
        public ListingSummary Listing
        {
            get => _Listing;
            set
            {
                // Equals(object, object) skips the change notification when the same or an equal
                // summary is assigned again.
                if (Equals(_Listing, value))
                    return;
                _Listing = value;
                RaisePropertyChanged(nameof(Listing));
            }
        }

        public ObservableRangeCollection<ListingViewViewModel> ListingCollection
        {
            get => _ListingCollection;
            set
            {
                if (Equals(ListingCollection, value))
                    return;
                _ListingCollection = value;
                RaisePropertyChanged(nameof(ListingCollection));
            }
        }

        public string Email
        {
            get => _Email;
            set
            {
                if (string.Equals(_Email, value, StringComparison.Ordinal))
                    return;
                _Email = value;
                // IsEmail is computed from Email, so bindings on it must be told to re-read it
                // whenever Email changes.
                RaisePropertyChanged(nameof(IsEmail));
                RaisePropertyChanged(nameof(Email));
            }
        }

        public string PhoneNumber
        {
            get => _PhoneNumber;
            set
            {
                if (string.Equals(_PhoneNumber, value, StringComparison.Ordinal))
                    return;
                _PhoneNumber = value;
                // IsPhone depends on PhoneNumber, so it is re-announced alongside it.
                RaisePropertyChanged(nameof(IsPhone));
                RaisePropertyChanged(nameof(PhoneNumber));
            }
        }

        public string FirstName
        {
            get => _FirstName;
            set
            {
                if (string.Equals(_FirstName, value, StringComparison.Ordinal))
                    return;
                _FirstName = value;
                RaisePropertyChanged(nameof(FirstName));
            }
        }

        public string LastName
        {
            get => _LastName;
            set
            {
                if (string.Equals(_LastName, value, StringComparison.Ordinal))
                    return;
                _LastName = value;
                RaisePropertyChanged(nameof(LastName));
            }
        }

        public bool WorkingWithRealtor
        {
            get => _WorkingWithRealtor;
            set
            {
                if (_WorkingWithRealtor == value)
                    return;
                _WorkingWithRealtor = value;
                RaisePropertyChanged(nameof(WorkingWithRealtor));
            }
        }

        public bool ThinkingOfMakingOffer
        {
            get => _ThinkingOfMakingOffer;
            set
            {
                if (_ThinkingOfMakingOffer == value)
                    return;
                _ThinkingOfMakingOffer = value;
                RaisePropertyChanged(nameof(ThinkingOfMakingOffer));
            }
        }

        public bool InterestedInSelling
        {
            get => _InterestedInSelling;
            set
            {
                if (_InterestedInSelling == value)
                    return;
                _InterestedInSelling = value;
                RaisePropertyChanged(nameof(InterestedInSelling));
            }
        }

        public string Image
        {
            get => _Image;
            set
            {
                if (string.Equals(_Image, value, StringComparison.Ordinal))
                    return;
                _Image = value;
                RaisePropertyChanged(nameof(Image));
            }
        }

        public bool IsEmail => System.Text.RegularExpressions.Regex.IsMatch(Email,
            @"^(([^<>()\[\]\.,;:\s@""]+(\.[^<>()\[\]\.,;:\s@""]+)*)|("".+""))@((\[[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}])|(([a-zA-Z\-0-9]+\.)+[a-zA-Z]{2,}))$");
        /// <summary>
        /// Accepts an optional "+1 "/"+44 " style prefix, an area code of three digits with
        /// optional parentheses, then 3 and 4 digits with optional space, dot or dash separators.
        /// For example, "(555) 123-4567", "+1 555.123.4567" and "5551234567" match, while
        /// "555-1234" does not.
        /// </summary>
        public bool IsPhone => System.Text.RegularExpressions.Regex.IsMatch(PhoneNumber,
            @"^(\+\d{1,2}\s)?\(?\d{3}\)?[\s.-]?\d{3}[\s.-]?\d{4}$");
        #endregion

        #region Methods
        /// <summary>
        /// Only a Listing argument sets up the listing. Any other init data leaves Listing and the
        /// collection as they were, but still allows the user-info prefill below.
        /// </summary>
        public override void Init(object initData)
        {
            base.Init(initData);

            switch (initData)
            {
                case Listing selectedListing:
                    // The image comes from the full listing, because it is read before mapping to
                    // the summary.
                    Image = selectedListing.DefaultImage;
                    Listing = ModelMapper.ToListingSummary(selectedListing);
                    // The single card view model is built from the mapped summary, not from the
                    // raw listing.
                    ListingCollection.ReplaceRange(new System.Collections.Generic.List<ListingViewViewModel>()
                    {
                        new ListingViewViewModel(_FavoritesRepository, _PlatformHelpers, Listing),
                    });
                    break;
            }

            // If no preferences or user info exist, the fields stay blank, but the listing setup
            // above has already run.
            if (_Preferences?.UserInfo == null)
                return;

            // Going through the setters also raises the IsEmail and IsPhone notifications for the
            // prefilled values.
            Email = _Preferences.UserInfo.Email;
            FirstName = _Preferences.UserInfo.FirstName;
            LastName = _Preferences.UserInfo.LastName;
            PhoneNumber = _Preferences.UserInfo.PhoneNumber;
        }
        #endregion

        #region Utility
        private async Task ExecuteSubmitCommand()
        {
            // The finally block clears the flag on every exit path, including each early
            // validation return.
            SetBusyFlag();

            try
            {
                // Checks run in a fixed order: first name, last name, phone present, phone valid,
                // email present, email valid. Only the first failure is shown. Each empty check
                // comes before its regex check, so IsPhone and IsEmail never see null here.
                if (string.IsNullOrEmpty(FirstName))
                {
                    await _PopupService.DisplayToastNotification(AppResources.MessageValidationFirstNameMissing,
                        "error");
                    return;
                }

                if (string.IsNullOrEmpty(LastName))
                {
                    await _PopupService.DisplayToastNotification(AppResources.MessageValidationLastNameMissing, "error");
                    return;
                }

                if (string.IsNullOrEmpty(PhoneNumber))
                {
                    await _PopupService.DisplayToastNotification(AppResources.MessageValidationPhoneNumberMissing,
                        "error");
                    return;
                }

                if (!IsPhone)
                {
                    await _PopupService.DisplayToastNotification(AppResources.MessageValidationPhoneNumberInvalid,
                        "error");
                    return;
                }

                if (string.IsNullOrEmpty(Email))
                {
                    await _PopupService.DisplayToastNotification(AppResources.MessageValidationEmailAddressMissing,
                        "error");
                    return;
                }

                if (!IsEmail)
                {
                    await _PopupService.DisplayToastNotification(AppResources.MessageValidationEmailAddressInvalid,
                        "error");
                    return;
                }

                // The listing id source decides which id field is filled. For example, source
                // Crmls with id "12345" gives DispositionId 12345 and SyberixId null. Source
                // Syberix gives DispositionId -1 and SyberixId equal to the id string. A
                // non-numeric Crmls id makes double.Parse throw, which the catch below turns into
                // the error toast.
                var contactRequest = new ContactRequest
                {
                    StreetAddress = Listing.Address,
                    City = Listing.City,
                    State = Listing.State,
                    ZipCode = Listing.Zipcode,
                    DispositionId = Listing.Id.Source == DispositionSource.Crmls ? double.Parse(Listing.Id.Id) : -1,
                    SyberixId = Listing.Id.Source == DispositionSource.Syberix ? Listing.Id.Id : null,
                    Email = Email,
                    FirstName = FirstName,
                    LastName = LastName,
                    Phone = PhoneNumber,
                    WorkingWithRealtor = WorkingWithRealtor,
                    ConsideringMakingAnOffer = ThinkingOfMakingOffer,
                    InterestedInSelling = InterestedInSelling,
                    Platform = _DeviceInfo.GetPlatform().ToString(),
                    PlatformVersion = $"{_DeviceInfo.GetPlatform()} {_DeviceInfo.GetVersion()}",
                    Device = _DeviceInfo.GetDeviceModel(),
                };

                // Coordinates are set only when a position is known; otherwise they keep their
                // default values.
                if (_geolocationService.CurrentPosition != null)
                {
                    contactRequest.SubmissionCoordinatesLatitude = _geolocationService.CurrentPosition.Latitude;
                    contactRequest.SubmissionCoordinatesLongitude = _geolocationService.CurrentPosition.Longitude;
                }

                // The duplicate check runs after validation, so an invalid form reports its field
                // error first. A duplicate shows an info toast and keeps the form filled, without
                // calling the repository.
                if (_InterestedRepository.IsAlreadyInterestedInListing(Listing.Id))
                {
                    await _PopupService.DisplayToastNotification(AppResources.MessageAlreadySubmittedContactRequest,
                        "info",
                        3500);
                    return;
                }

                // A false result is treated like an error: the user sees the generic error toast
                // and keeps the entered data to retry.
                var success = await _InterestedRepository.SubmitInterestContactRequest(contactRequest, Listing.Id);

                if (success)
                {
                    // For Syberix listings the logged dispositionId is "-1", because that is the
                    // value set on the request.
                    _Logger.Log("UserSubmittedInterestRequest", new System.Collections.Generic.Dictionary<string, string>
                    {
                        { "dispositionId", contactRequest.DispositionId.ToString() },
                        { "user", contactRequest.Email },
                    });

                    await _PopupService.DisplayToastNotification(AppResources.MessageContactRequestReceived, "success", 3500);
                    // Only the four text fields are cleared; the three checkboxes and the listing
                    // keep their values. Clearing happens before navigating back.
                    ResetFields();
                    await _NavigationService.GoBack(false);
                }
                else
                {
                    await _PopupService.DisplayToastNotification(AppResources.MessageContactRequestError, "error");
                }
            }
            catch (Exception exception)
            {
                _Logger.Error("Error sending contact me request", exception);
                await _PopupService.DisplayToastNotification(AppResources.MessageContactRequestError,
                    "error");
            }
            finally
            {
                SetBusyFlag(false);
            }
        }

        /// <summary>
        /// Empty strings are used rather than null, so the IsEmail and IsPhone notifications raised
        /// by the setters read a non-null value.
        /// </summary>
        private void ResetFields()
        {
            Email = string.Empty;
            FirstName = string.Empty;
            LastName = string.Empty;
            PhoneNumber = string.Empty;
        }
        #endregion

    }
}
