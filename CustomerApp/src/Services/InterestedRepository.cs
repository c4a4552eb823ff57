/*
 * Tracks which listings the user has registered interest in, holding the list in memory and
 * persisting it in the cache under one key. A successful interest form submission through the
 * forms API appends an entry, rewrites the cache and broadcasts "InterestedListingsUpdated".
 * Lookups by disposition read the in-memory list loaded in the constructor, while
 * GetInterestedListings reads the cache directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Concrete.Mobile.Logging.Abstractions;
using CustomerApp.Common.Extensions;
using CustomerApp.Common.Helpers;
using CustomerApp.Common.Interfaces;
using CustomerApp.Common.Models;
using CustomerApp.Common.Models.Enums;
using CustomerApp.Common.Models.Listings;
using CustomerApp.Common.Models.Requests;
using FormsToolkit;

namespace CustomerApp.Services
{
    public partial class InterestedRepository : IInterestedRepository
    {
        private const string InterestedListingsKey = "user-interested-listings";

        private readonly IMonkeyCache _Cache;

        private readonly ILogger _Logger;

        private readonly IMessagingService _MessagingService;

        private readonly IFormsApiService _FormsApiService;

        /// <summary>
        /// In-memory list loaded from the cache at construction. Lookups and submissions use it,
        /// and SaveCache writes it back.
        /// </summary>
        private InterestedListings _InterestedListings;

        public InterestedRepository(
            IMonkeyCache monkeyCache,
            ILogger logger,
            IMessagingService messagingService,
            IFormsApiService formsApiService)
        {
            _Cache = monkeyCache ?? throw new ArgumentNullException(nameof(monkeyCache));
            _Logger = logger ?? throw new ArgumentNullException(nameof(logger));
            _MessagingService = messagingService ?? throw new ArgumentNullException(nameof(messagingService));
            _FormsApiService = formsApiService ?? throw new ArgumentNullException(nameof(formsApiService));

            PopulateInterestedListings();
        }

        /// <summary>
        /// Reads the cache, not the in-memory list, so it reflects the last saved state. An empty
        /// container is returned when nothing is cached.
        /// </summary>
        public InterestedListings GetInterestedListings()
        {
            if (!_Cache.Exists(InterestedListingsKey))
            {
                return new InterestedListings();
            }

            return _Cache.Get<InterestedListings>(InterestedListingsKey);
        }
        
        /// <summary>
        /// Returns a fresh container of matching entries; a disposition with no entries gives an
        /// empty list.
        /// </summary>
        public InterestedListings GetInterestedListingsByDisposition(
            DispositionId dispositionId)
        {
            var disposition = _InterestedListings.Requests.Where(x =>
                x.DispositionId == dispositionId);

            return new InterestedListings()
            {
                Requests = disposition.EnsureNotNull().ToList()
            };
        }

        public bool IsAlreadyInterestedInListing(DispositionId dispositionId)
        {
            return _InterestedListings.Requests.Any(x => x.DispositionId == dispositionId);
        }

        /// <summary>
        /// Falls back to a new empty container when the cache has no entry, so _InterestedListings
        /// itself is set after this call.
        /// </summary>
        public void PopulateInterestedListings()
        {
            _InterestedListings = _Cache.Get<InterestedListings>(InterestedListingsKey) ??
                                  new InterestedListings();
        }

        /// <summary>
        /// Returns false when nothing is cached or no entry has the same disposition. Otherwise
        /// removal uses the list's equality for the passed instance. Only the in-memory list
        /// changes; the cache is rewritten at the next SaveCache.
        /// </summary>
        public bool RemoveInterestedListing(InterestedListing interestedListing)
        {
            if (!_Cache.Exists(InterestedListingsKey))
            {
                return false;
            }

            if (!_InterestedListings.Requests.Any(x => x.DispositionId ==
                                                       interestedListing.DispositionId))
            {
                return false;
            }
            
            return _InterestedListings.Requests.Remove(interestedListing);
        }

        public async Task<bool> SubmitInterestContactRequest(ContactRequest request, DispositionId id)
        {
            try
            {
                // Dispositions from the FollowMyHome source are submitted as WebApp connections,
                // all others as MobileApp, and the items are mapped from the contact request.
                Form form = new Form
                {
                    ConnectionId = id.Id.ToString(),
                    ConnectionType = id.Source == DispositionSource.FollowMyHome ? ConnectionType.WebApp : ConnectionType.MobileApp,
                    FormType = FormType.InterestListing,
                    Items = MapRequestToFormItem(request)
                };

                SubmitFormRequest formReq = new SubmitFormRequest();
                formReq.form = form;
                var submitFormResponse = await _FormsApiService.SubmitForm(formReq);

                // Only a successful submission records the listing. The entry is appended without
                // a duplicate check, so repeated successful submissions add repeated entries.
                if (submitFormResponse.responseCode == ResponseCode.Success)
                {
                    _InterestedListings.Requests.Add(
                     new InterestedListing(id));

                    SaveCache();
                }

                return submitFormResponse.responseCode == ResponseCode.Success;
            }
            catch (Exception ex)
            {
                // Any exception, including one raised by the submission, is logged and reported as
                // false.
                _Logger.Error("Error while saving Interested Listing lead to Salesforce", ex);
                return false;
            }
        }

        /// <summary>
        /// Replaces the cached entry with one that expires after 365 days, then messages
        /// subscribers so they can refresh.
        /// </summary>
        private void SaveCache()
        {
            if (_Cache.Exists(InterestedListingsKey))
            {
                _Cache.Empty(InterestedListingsKey);
            }

            _Cache.Add(InterestedListingsKey, _InterestedListings, TimeSpan.FromDays(365));

            _MessagingService.SendMessage("InterestedListingsUpdated");
        }
    }
}
