/*
 * Backs a detail screen for one offer request. Init receives a request key, the load command
 * fetches the details from the API, and assigning them to RequestDetails raises change notices for
 * every value the view binds to. Most display properties read through RequestDetails, so they are
 * null or false until the load finishes. IsRenewing is set from the renewals store after loading
 * and after a successful renew call, and together with the expired and closed flags it decides
 * which offer button shows. The contact commands open the phone, mail or browser for the agent and
 * the two consultants.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;
using System.Windows.Input;
using AsyncAwaitBestPractices.MVVM;
using CustomerApp.Common.Extensions;
using CustomerApp.Common.Interfaces;
using CustomerApp.Common.Models;
using CustomerApp.Common.Models.Enums;
using CustomerApp.Helpers;
using CustomerApp.Resx;
using Refit;
using Xamarin.Essentials;
using Xamarin.Essentials.Interfaces;
using Xamarin.Forms;

namespace CustomerApp.ViewModels
{
    public class OfferRequestDetailsViewModel : BaseViewModel
    {
        readonly ICustomerApiService _Api;
        readonly IPlatformHelpers _PlatformHelpers;
        readonly IBrowser _Browser;
        readonly IRenewals _RenewalRequests;

        /// <summary>
        /// Backing fields for RequestDetails, the request key and IsRenewing; the code changes them
        /// through those property setters so that change notices are raised.
        /// </summary>
        OfferRequestDetails _requestDetails;
        string _currentRequestKey;
        bool _isRenewing;

        /// <summary>
        /// A null dependency throws ArgumentNullException before any command is built. Loading and
        /// renewing use AsyncCommand, while the rest wrap async lambdas in a plain Command, so an
        /// exception they throw is not handled in this class.
        /// </summary>
        public OfferRequestDetailsViewModel(ICustomerApiService api, IRenewals renewals, IPlatformHelpers platformHelpers, IBrowser browser)
        {
            _Api = api ?? throw new ArgumentNullException(nameof(api));
            _RenewalRequests = renewals ?? throw new ArgumentNullException(nameof(renewals));
            _PlatformHelpers = platformHelpers ?? throw new ArgumentNullException(nameof(platformHelpers));
            _Browser = browser ?? throw new ArgumentNullException(nameof(browser));

            GetOfferRequestDetails = new AsyncCommand(ExecuteGetOfferRequestDetailsCommand);
            GoToOfferCommand = new Command(async () => await ExecuteGoToOfferCommand());
            UploadPhotosCommand = new Command(async () => await ExecuteUploadPhotosCommandAsync());
            RenewOfferCommand = new AsyncCommand(ExecuteRenewOfferCommand);

            // Agent

            CallAgentCommand = new Command(async () => await ExecutePhoneAgentCommand());
            EmailAgentCommand = new Command(async () => await ExecuteEmailAgentCommand());

            // Home Owner Consultant

            CallHomeOwnerConsultantCommand = new Command(async () => await ExecutePhoneHomeOwnerConsultantCommand());
            EmailHomeOwnerConsultantCommand = new Command(async () => await ExecuteEmailHomeOwnerConsultantCommand());
            ScheduleHomeOwnerConsultantCommand = new Command(async () => await ExecuteScheduleHomeOwnerConsultantCommand());

            // Home Marketing Consultant

            CallHomeMarketingConsultantCommand = new Command(async () => await ExecutePhoneHomeMarketingConsultantCommand());
            EmailHomeMarketingConsultantCommand = new Command(async () => await ExecuteEmailHomeMarketingConsultantCommand());
            ScheduleHomeMarketingConsultantCommand = new Command(async () => await ExecuteScheduleHomeMarketingConsultantCommand());
        }

        /// <summary>
        /// Hands the whole RequestDetails object, not just its key, to the photos page, so before
        /// the load finishes that argument is null.
        /// </summary>
        async Task ExecuteUploadPhotosCommandAsync()
        {
            await _NavigationService.GoToPage<AddPhotosViewModel>(RequestDetails, false);
        }

        public ICommand GoToOfferCommand { get; }

        /// <summary>
        /// Private because only Init triggers it; it loads the details for the key held in
        /// _requestKey.
        /// </summary>
        IAsyncCommand GetOfferRequestDetails { get; }

        public ICommand UploadPhotosCommand { get; }

        public IAsyncCommand RenewOfferCommand { get; }

        public ICommand CallAgentCommand { get; }

        public ICommand EmailAgentCommand { get; }

        public ICommand CallHomeOwnerConsultantCommand { get; }

        public ICommand EmailHomeOwnerConsultantCommand { get; }

        public ICommand ScheduleHomeOwnerConsultantCommand { get; }

        public ICommand CallHomeMarketingConsultantCommand { get; }

        public ICommand EmailHomeMarketingConsultantCommand { get; }

        public ICommand ScheduleHomeMarketingConsultantCommand { get; }

        /// <summary>
        /// A new details object raises notices for every derived property the view binds to, ending
        /// with RequestDetails itself. A property that reads RequestDetails but is not listed here
        /// will not refresh in the view. The Equals check skips all notices when the same object is
        /// assigned again.
        /// </summary>
        public OfferRequestDetails RequestDetails
        {
            get => _requestDetails;
            set
            {
                if (Equals(_requestDetails, value))
                    return;
                _requestDetails = value;
                // Root
                RaisePropertyChanged(nameof(Request));
                RaisePropertyChanged(nameof(Property));
                RaisePropertyChanged(nameof(PropertySpec));
                RaisePropertyChanged(nameof(Year));
                RaisePropertyChanged(nameof(HousePlan));
                RaisePropertyChanged(nameof(Construction));
                RaisePropertyChanged(nameof(Bedrooms));
                RaisePropertyChanged(nameof(Bathrooms));
                RaisePropertyChanged(nameof(Parking));
                RaisePropertyChanged(nameof(Roof));
                RaisePropertyChanged(nameof(HomeOwnerConsultant));
                RaisePropertyChanged(nameof(HomeOwnerConsultantFullName));
                RaisePropertyChanged(nameof(ShowHOCInfo));
                RaisePropertyChanged(nameof(HomeMarketingConsultant));
                RaisePropertyChanged(nameof(HomeMarketingConsultantFullName));
                RaisePropertyChanged(nameof(ShowHMCInfo));
                RaisePropertyChanged(nameof(ShowTitlePrice));
                RaisePropertyChanged(nameof(ShowViewOfferButton));
                RaisePropertyChanged(nameof(ShowRenewOfferButton));
                RaisePropertyChanged(nameof(ShowIsRenewingButton));
                RaisePropertyChanged(nameof(EventsHeightRequestDouble));
                RaisePropertyChanged(nameof(DefaultSeller));
                RaisePropertyChanged(nameof(ShowSellerName));
                RaisePropertyChanged(nameof(AgentFullName));
                RaisePropertyChanged(nameof(ShowPriceDetail));
                RaisePropertyChanged(nameof(FormattedPrice));
                RaisePropertyChanged(nameof(InGroundPoolFormatted));
                RaisePropertyChanged(nameof(InGroundSpaFormatted));
                RaisePropertyChanged(nameof(SquareFootageFormatted));
                RaisePropertyChanged(nameof(RequestDetails));
            }
        }

        /// <summary>
        /// These projections return null whenever RequestDetails is null, so bindings show empty
        /// values until the load completes.
        /// </summary>
        public OfferRequestDetailsRequest Request => RequestDetails?.Request;

        public OfferRequestDetailsProperty Property => RequestDetails?.Property;

        public OfferRequestDetailsPropertySpec PropertySpec => RequestDetails?.PropertySpec;

        public OfferRequestDetailsSolutionsAdvisor HomeOwnerConsultant => RequestDetails?.HomeOwnerConsultant;

        public OfferRequestDetailsHomeMarketingConsultant HomeMarketingConsultant => RequestDetails?.HomeMarketingConsultant;

        /// <summary>
        /// Private wrapper around _currentRequestKey. The ordinal comparison means only an exact
        /// match skips the update, so keys that differ only in case count as a change.
        /// </summary>
        string _requestKey
        {
            get => _currentRequestKey;
            set
            {
                if (string.Equals(_currentRequestKey, value, StringComparison.Ordinal))
                    return;
                _currentRequestKey = value;
                RaisePropertyChanged(nameof(_requestKey));
            }
        }

        /// <summary>
        /// ShowRenewOfferButton and ShowIsRenewingButton also depend on this flag, so the setter
        /// raises their notices too. Without them the renew button would not switch to the renewing
        /// state after a renew.
        /// </summary>
        public bool IsRenewing
        {
            get => _isRenewing;
            set
            {
                if (_isRenewing == value)
                    return;
                _isRenewing = value;
                RaisePropertyChanged(nameof(ShowRenewOfferButton));
                RaisePropertyChanged(nameof(ShowIsRenewingButton));
                RaisePropertyChanged(nameof(IsRenewing));
            }
        }

        /// <summary>
        /// True only when an offer ID exists, is not zero and Accepted is explicitly false. A null
        /// Accepted or missing details give false.
        /// </summary>
        public bool ShowTitlePrice
        {
            get
            {
                return RequestDetails?.OfferID != null &&
                       RequestDetails?.OfferID != 0 &&
                       RequestDetails?.Accepted == false;
            }
        }

        /// <summary>
        /// Hidden once the request is expired or closed. A null flag counts as neither, so the
        /// button also shows while the details are missing.
        /// </summary>
        public bool ShowViewOfferButton => RequestDetails?.Expired != true && RequestDetails?.IsClosed != true;

        /// <summary>
        /// For an expired request, these two buttons exclude each other. With IsRenewing false the
        /// renew button shows unless the request is closed, and with IsRenewing true the renewing
        /// state shows. Neither shows when Expired is false or null.
        /// </summary>
        public bool ShowRenewOfferButton => (RequestDetails?.Expired ?? false) && !IsRenewing && RequestDetails?.IsClosed != true;

        public bool ShowIsRenewingButton => (RequestDetails?.Expired ?? false) && IsRenewing;

        /// <summary>
        /// Fifty per event plus fifty: three events give 3 * 50 + 50 = 200. A null RequestDetails
        /// or Events array lifts the arithmetic to null, and the ?? then yields 0.
        /// </summary>
        public double EventsHeightRequestDouble => RequestDetails?.Events?.Length * 50 + 50 ?? 0;

        /// <summary>
        /// The seller line needs both the default seller and the agent name; if either is null or
        /// empty, it is hidden.
        /// </summary>
        public bool ShowSellerName => (!string.IsNullOrEmpty(DefaultSeller) && !string.IsNullOrEmpty(AgentFullName));

        public string DefaultSeller => RequestDetails?.DefaultSeller;

        public bool ShowAgentInfo => false;

        public string AgentFullName => RequestDetails?.AgentFullName;

        /// <summary>
        /// A consultant section shows only when the consultant has a non-empty full name, which
        /// also covers a missing consultant object.
        /// </summary>
        public bool ShowHOCInfo => !string.IsNullOrEmpty(HomeOwnerConsultantFullName);

        public string HomeOwnerConsultantFullName => HomeOwnerConsultant?.FullName;

        public bool ShowHMCInfo => !string.IsNullOrEmpty(HomeMarketingConsultantFullName);

        public string HomeMarketingConsultantFullName => HomeMarketingConsultant?.FullName;

        /// <summary>
        /// Price detail shows only for an accepted request that has a price; a null Accepted counts
        /// as not accepted.
        /// </summary>
        public bool ShowPriceDetail => RequestDetails?.Price != null ? (RequestDetails?.Accepted ?? false) : false;

        public string FormattedPrice => RequestDetails?.FormattedPrice;

        public string InGroundPoolFormatted => RequestDetails?.InGroundPoolFormatted;

        public string InGroundSpaFormatted => RequestDetails?.InGroundSpaFormatted;

        public string SquareFootageFormatted => RequestDetails?.SquareFootageFormatted;

        public string Year => PropertySpec?.Year;

        /// <summary>
        /// Each spec property maps the raw string to its enum and shows the member's
        /// DisplayAttribute name. If parsing fails, the raw string is shown, and a missing spec
        /// gives null. For example, text that exactly names an enum member shows that member's
        /// display name, while any other text is shown unchanged. Enum.TryParse here is
        /// case-sensitive and also accepts numeric strings.
        /// </summary>
        public string HousePlan
        {
            get
            {
                if (PropertySpec == null)
                    return null;

                if (!Enum.TryParse(PropertySpec.HousePlan, out HousePlan type))
                    return PropertySpec.HousePlan;

                return type.GetAttribute<DisplayAttribute>().Name;
            }
        }

        public string Construction
        {
            get
            {
                if (PropertySpec == null)
                    return null;

                if (!Enum.TryParse(PropertySpec.Construction, out Construction type))
                    return PropertySpec.Construction;

                return type.GetAttribute<DisplayAttribute>().Name;
            }
        }

        public string Bedrooms
        {
            get
            {
                if (PropertySpec == null)
                    return null;

                if (!Enum.TryParse(PropertySpec.Bedrooms, out Bedrooms type))
                    return PropertySpec.Bedrooms;

                return type.GetAttribute<DisplayAttribute>().Name;
            }
        }

        public string Bathrooms
        {
            get
            {
                if (PropertySpec == null)
                    return null;

                if (!Enum.TryParse(PropertySpec.Bathrooms, out Bathrooms type))
                    return PropertySpec.Bathrooms;

                return type.GetAttribute<DisplayAttribute>().Name;
            }
        }

        public string Parking
        {
            get
            {
                if (PropertySpec == null)
                    return null;

                if (!Enum.TryParse(PropertySpec.Parking, out Parking type))
                    return PropertySpec.Parking;

                return type.GetAttribute<DisplayAttribute>().Name;
            }
        }

        public string Roof
        {
            get
            {
                if (PropertySpec == null)
                    return null;

                if (!Enum.TryParse(PropertySpec.Roof, out Roof type))
                    return PropertySpec.Roof;

                return type.GetAttribute<DisplayAttribute>().Name;
            }
        }

        /// <summary>
        /// A string argument is taken as the request key and starts the load. Execute returns
        /// without waiting, so Init completes before the details arrive. A null argument stores an
        /// empty key and loads nothing, and any other type leaves the key as it was.
        /// </summary>
        public override void Init(object initData)
        {
            base.Init(initData);
            if (initData is string requestKey)
            {
                _requestKey = requestKey;
                GetOfferRequestDetails.Execute(null);
            }
            else if (initData == null)
            {
                _requestKey = "";
            }
        }

        async Task ExecuteGoToOfferCommand()
        {
            // Does nothing until RequestDetails is loaded, because Key is read from it.
            if (RequestDetails == null)
                return;
            // The offer page is on the sell site under /offer/ followed by the details key, and it
            // opens through the browser service.
            var webUri = new Uri($"{ApiHelper.SellSiteUrl}/offer/{RequestDetails.Key}");
            await _Browser.OpenAsync(webUri);
        }

        /// <summary>
        /// Posts a renewal for the loaded request's key and expects RequestDetails to be present,
        /// since the key is read before the try block. An empty or null reply counts as success:
        /// the renewals store saves the request with the toggled renewing flag, its result becomes
        /// IsRenewing, and a success popup shows. A non-empty reply changes nothing and shows
        /// nothing. Errors are logged and swallowed, and the finally block always clears the busy
        /// flag.
        /// </summary>
        async Task ExecuteRenewOfferCommand()
        {
            SetBusyFlag(true);
            // Declared outside the try so that the catch block can include the key in its log
            // message.
            var offerKey = RequestDetails.Key;
            try
            {
                var renewResult = await _Api.RenewOfferAsync(offerKey);
                if (string.IsNullOrEmpty(renewResult))
                {
                    IsRenewing = await _RenewalRequests.SaveRenewalRequest(RequestDetails, !IsRenewing);
                    await _PopupService.DisplayAlertPopup(AppResources.TitleSuccess, AppResources.ButtonOk, "Offer renewal submitted. Check back shortly for next steps.", () => Task.FromResult(false));
                }
            }
            catch (Exception ex)
            {
                _Logger.Error($"Error renewing offer with key {offerKey}", ex);
            }
            finally
            {
                SetBusyFlag(false);
            }
        }

        /// <summary>
        /// Fetches details for the current key. On success RequestDetails is set first, which
        /// refreshes all bound values. The fresh details are then passed to the renewals store,
        /// whose boolean result sets IsRenewing. A null result is treated as a lost connection and
        /// shows that dialog. Exceptions are logged, and the busy flag is cleared either way.
        /// </summary>
        async Task ExecuteGetOfferRequestDetailsCommand()
        {
            SetBusyFlag(true);
            try
            {
                var details = await _Api.LoadRequestDetailsAsync(_requestKey);

                if (details != null)
                {
                    RequestDetails = details;

                    IsRenewing = await _RenewalRequests.UpdatePendingRenewalRequest(RequestDetails);
                }
                else
                {
                    await ShowNoConnectionDialog();
                }
            }
            catch (Exception ex)
            {
                _Logger.Error($"Error fetching request details for request key {_requestKey}", ex);
            }
            finally
            {
                SetBusyFlag(false);
            }
        }

        /// <summary>
        /// The contact commands read the agent or consultant from the loaded details, so they
        /// expect RequestDetails to be present. Each phone number is dialled with the digit 1
        /// placed before the stored value.
        /// </summary>
        async Task ExecutePhoneAgentCommand()
        {
            await _PlatformHelpers.OpenInPhone($"1{Request.AgentPhone}");
        }

        async Task ExecuteEmailAgentCommand()
        {
            await _PlatformHelpers.OpenInEmail(Request.AgentEmail);
        }

        async Task ExecutePhoneHomeOwnerConsultantCommand()
        {
            await _PlatformHelpers.OpenInPhone($"1{HomeOwnerConsultant.PhoneNumber}");
        }

        async Task ExecuteEmailHomeOwnerConsultantCommand()
        {
            await _PlatformHelpers.OpenInEmail(HomeOwnerConsultant.Email);
        }

        async Task ExecuteScheduleHomeOwnerConsultantCommand()
        {
            await _PlatformHelpers.OpenInBrowserAsync(HomeOwnerConsultant.SchedulingLink);
        }

        /// <summary>
        /// Same pattern as the home owner consultant commands, using the marketing consultant's
        /// phone, email and scheduling link.
        /// </summary>
        async Task ExecutePhoneHomeMarketingConsultantCommand()
        {
            await _PlatformHelpers.OpenInPhone($"1{HomeMarketingConsultant.PhoneNumber}");
        }

        async Task ExecuteEmailHomeMarketingConsultantCommand()
        {
            await _PlatformHelpers.OpenInEmail(HomeMarketingConsultant.Email);
        }

        async Task ExecuteScheduleHomeMarketingConsultantCommand()
        {
            await _PlatformHelpers.OpenInBrowserAsync(HomeMarketingConsultant.SchedulingLink);
        }
    }
}
