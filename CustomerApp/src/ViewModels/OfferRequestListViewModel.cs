/*
 * Shows the user's offer requests as a list grouped by status group. The data comes either from
 * Init, when a caller passes request details it already holds, or from the API each time the view
 * appears. FromAccountOverviewHasRequests records the first case and suppresses the API load. Both
 * paths go through BuildOfferRequestListItems, which replaces the whole grouped collection.
 * Selecting an item opens the detail page by request key, and the make-request command opens the
 * sell site's request form prefilled with stored user info.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Refit;
using FreshMvvmExtended;
using CustomerApp.Common.Interfaces;
using CustomerApp.Common.Models;
using CustomerApp.Common.Models.Enums;
using CustomerApp.Helpers;
using System.Collections.Generic;
using PanCardView.Behaviors;
using MvvmHelpers;
using AsyncAwaitBestPractices.MVVM;
using Xamarin.Essentials;

namespace CustomerApp.ViewModels
{
    public class OfferRequestListViewModel : BaseViewModel
    {
        readonly ICustomerApiService _Api;
        readonly IAuthenticationService _AuthenticationService;
        readonly IPlatformHelpers _PlatformHelpers;

        bool _fromAccountOverviewHasRequests;
        ObservableRangeCollection<Grouping<string, OfferRequestListItem>> _offerRequests;
        OfferRequestListItem _selectedItem;

        public OfferRequestListViewModel(ICustomerApiService api, IAuthenticationService authenticationService, IPlatformHelpers platformHelpers)
        {
            _Api = api ?? throw new ArgumentNullException(nameof(api));
            _AuthenticationService = authenticationService ?? throw new ArgumentNullException(nameof(authenticationService));
            _PlatformHelpers = platformHelpers ?? throw new ArgumentNullException(nameof(platformHelpers));
            // Starts with an empty collection, so ShowList is false and bindings have a non-null
            // source before any data arrives.
            OfferRequests = new ObservableRangeCollection<Grouping<string, OfferRequestListItem>>();

            OpenRequestDetailsCommand = new Command(async () => await ExecuteOpenRequestDetailsCommand());
            MakeRequestCommand = new Command(async () => await ExecuteMakeRequestCommand());
        }

        public ICommand OpenRequestDetailsCommand { get; }

        public ICommand MakeRequestCommand { get; }

        /// <summary>
        /// Nothing in this class sets it back to false, so once Init sets it, later appearances of
        /// the view never reload from the API.
        /// </summary>
        public bool FromAccountOverviewHasRequests
        {
            get => _fromAccountOverviewHasRequests;
            set
            {
                if (_fromAccountOverviewHasRequests == value)
                    return;
                _fromAccountOverviewHasRequests = value;
                RaisePropertyChanged(nameof(FromAccountOverviewHasRequests));
            }
        }

        /// <summary>
        /// BuildOfferRequestListItems swaps in a new collection rather than editing this one, so
        /// the setter raises ShowList along with the collection itself.
        /// </summary>
        public ObservableRangeCollection<Grouping<string, OfferRequestListItem>> OfferRequests
        {
            get => _offerRequests;
            set
            {
                if (Equals(OfferRequests, value))
                    return;
                _offerRequests = value;
                RaisePropertyChanged(nameof(ShowList));
                RaisePropertyChanged(nameof(OfferRequests));
            }
        }

        public OfferRequestListItem SelectedItem
        {
            get => _selectedItem;
            set
            {
                if (Equals(_selectedItem, value))
                    return;
                _selectedItem = value;
                RaisePropertyChanged(nameof(SelectedItem));
            }
        }

        public bool ShowList => OfferRequests?.Count > 0;

        public override void Init(object initData)
        {
            base.Init(initData);
            if (initData is IEnumerable<OfferRequestDetails> userRequests)
            {
                FromAccountOverviewHasRequests = true;
                BuildOfferRequestListItems(userRequests);
            }
        }

        /// <summary>
        /// Without preloaded data, the list reloads from the API on every appearance, including
        /// when the user returns from a detail page.
        /// </summary>
        protected override async Task ViewIsAppearingAsync(object sender, EventArgs e)
        {
            await base.ViewIsAppearingAsync(sender, e);

            if (!FromAccountOverviewHasRequests)
            {
                await LoadData();
            }
        }

        /// <summary>
        /// Only a Success code with a non-null list fills the view; any other code or a null list
        /// shows the no-connection dialog. Exceptions are logged and swallowed, and the finally
        /// block clears the busy flag.
        /// </summary>
        async Task LoadData()
        {
            SetBusyFlag(true);
            try
            {
                var (responseCode, requestsDetailsItems) = await _Api.LoadAllRequestsAsync();
                if (responseCode == ResponseCode.Success && requestsDetailsItems != null)
                {
                    BuildOfferRequestListItems(requestsDetailsItems);
                }
                else
                {
                    await ShowNoConnectionDialog();
                }
            }
            catch (Exception ex)
            {
                _Logger.Error("Error loading user requests", ex);
            }
            finally
            {
                SetBusyFlag(false);
            }
        }

        /// <summary>
        /// Each request needs Property, Request and StatusGroup set, since they are read without
        /// null checks. FriendlyStatus is kept only for the Active group, compared ignoring case,
        /// but the colour is still picked from the request's own friendly status.
        /// </summary>
        void BuildOfferRequestListItems(IEnumerable<OfferRequestDetails> requestsDetailsItems)
        {
            var offerRequests = new List<OfferRequestListItem>();
            requestsDetailsItems.ForEach(request =>
            {
                offerRequests.Add(new OfferRequestListItem
                {
                    AddressLine1 = request.Property.StreetAddress,
                    AddressLine2 = $"{request.Property.City}, {request.Property.State} {request.Property.ZipCode}",
                    RequestKey = request.Request.Key,
                    Status = request.StatusGroup,
                    FriendlyStatus = request.StatusGroup.Equals("Active", StringComparison.OrdinalIgnoreCase) ? request.FriendlyStatus : string.Empty,
                    FriendlyStatusColor = GetFriendlyStatusColor(request.FriendlyStatus)
                });
            });

            // Sorting before GroupBy fixes the group order, because GroupBy emits groups in order
            // of first appearance. Statuses Closed, Active, Closed become an Active group followed
            // by a Closed group. OrderBy is stable, so items within a group keep their input
            // order.
            var groupedOfferRequests = offerRequests.OrderBy(x => x.Status).OrderBy(detailItem => detailItem.Status).GroupBy(detailItem => detailItem.Status)
                .Select(detailGroup => new Grouping<string, OfferRequestListItem>(detailGroup.Key, detailGroup));
            OfferRequests = new ObservableRangeCollection<Grouping<string, OfferRequestListItem>>(groupedOfferRequests);
        }

        /// <summary>
        /// Four exact, case-sensitive status texts get the orange resource colour, and any other
        /// text, including null, gets the blue one. Both colours are read from the application's
        /// resource dictionary.
        /// </summary>
        Color GetFriendlyStatusColor(string friendlyStatus)
        {
            if (friendlyStatus == "Waiting on pictures" || friendlyStatus == "Your Offer is Ready" || friendlyStatus == "Waiting on Contract Signatures" || friendlyStatus == "Waiting on C&R Signatures")
            {
                return (Color)Xamarin.Forms.Application.Current.Resources["OPMonarchOrange"];
            }
            else
            {
                return (Color)Xamarin.Forms.Application.Current.Resources["OPClearDayBlue"];
            }
        }

        /// <summary>
        /// Passes the request key string, which OfferRequestDetailsViewModel.Init takes as the key
        /// to start its load. SelectedItem must be set before this command runs.
        /// </summary>
        async Task ExecuteOpenRequestDetailsCommand()
        {
            await _NavigationService.GoToPage<OfferRequestDetailsViewModel>(SelectedItem.RequestKey, false);
        }

        /// <summary>
        /// With no stored user info, the URL carries only FromMobileApp=true; otherwise name, phone
        /// and email are appended as extra query parameters.
        /// </summary>
        async Task ExecuteMakeRequestCommand()
        {
            var info = _Preferences.UserInfo;
            string userDataDialogParameters = string.Empty;
            if (info != null) 
            {
                userDataDialogParameters = $"&FirstName={info.FirstName}&LastName={info.LastName}&PhoneNumber={info.PhoneNumber}&Email={info.Email}";
            }

            var uri = $"/request-offer?FromMobileApp=true{userDataDialogParameters}";
            await _PlatformHelpers.OpenInBrowserAsync($"{ApiHelper.SellSiteUrl}{uri}");
        }
    }
}
