/*
 * Keeps the set of renewal requests the user has made, keyed by each offer request's Key, in
 * memory and mirrored to the app cache. The constructor loads the stored set once. Every add or
 * remove changes the in-memory list and then SaveCache rewrites the whole entry and broadcasts
 * "RenewalRequestsUpdated". SaveRenewalRequest is the guarded entry point that routes to add or
 * remove. UpdatePendingRenewalRequest(s) drops stored requests whose matching offer meets the
 * removal rule.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Concrete.Mobile.Logging.Abstractions;
using CustomerApp.Common.Helpers;
using CustomerApp.Common.Interfaces;
using CustomerApp.Common.Models;
using FormsToolkit;
using Newtonsoft.Json;
using CustomerApp.Common.Extensions;

namespace CustomerApp.Services
{
    public class RenewalRequestRepository : IRenewals
    {
        private const string RenewalRequestKey = "user-renewal-requests";
        private readonly ILogger _logger;
        private readonly IMonkeyCache _cache;

        /// <summary>
        /// Never null after the constructor: a missing cache entry yields an empty RenewalRequests.
        /// </summary>
        private RenewalRequests _renewalRequests;

        public RenewalRequestRepository(IMonkeyCache monkeyCache, ILogger logger)
        {
            _cache = monkeyCache;
            _logger = logger;
            PopulateRenewalRequests();
        }

        public List<RenewalRequestItem> GetRenewalRequests()
        {
            // Returns the live list, so changes made by a caller alter the state without being
            // written to the cache.
            return _renewalRequests.Requests;
        }

        public bool IsRequested(OfferRequestDetails renewal)
        {
            return _renewalRequests.Requests.Any(r => r.Key == renewal.Request.Key);
        }

        public void PopulateRenewalRequests()
        {
            _renewalRequests = _cache.Get<RenewalRequests>(RenewalRequestKey) ?? new RenewalRequests();
        }

        public void SaveCache()
        {
            if (_cache.Exists(RenewalRequestKey))
            {
                _cache.Empty(RenewalRequestKey);
            }

            // The old entry is removed first, then the whole set is written with a one-year
            // lifetime.
            _cache.Add(RenewalRequestKey, _renewalRequests, TimeSpan.FromDays(365));

            MessagingService.Current.SendMessage("RenewalRequestsUpdated");
        }

        public async Task<bool> SaveRenewalRequest(OfferRequestDetails request, bool saveOrRemove)
        {
            try
            {
                return await SaveOrRemoveRenewalRequest(request, saveOrRemove);
            }
            catch (System.Exception exception)
            {
                _logger.Error("Error while saving renewal request", exception);
                // On failure the result is the opposite of the requested action: a failed save
                // reports false and a failed remove reports true.
                return !saveOrRemove;
            }
        }

        public async Task UpdatePendingRenewalRequests(IEnumerable<OfferRequestDetails> requests)
        {
            foreach (var request in requests)
            {
                await UpdatePendingRenewalRequest(request);
            }
        }

        /// <param name="request">Offer request from Helix</param>
        /// <returns>Type: Boolean, true for SAVED and false for NOT_SAVED</returns>
        public async Task<bool> UpdatePendingRenewalRequest(OfferRequestDetails request)
        {
            await Task.Delay(0);

            var match = _renewalRequests.Requests.FirstOrDefault(r => r.Key == request.Request.Key);
            var expirationDate = Convert.ToDateTime(request.ExpirationDateTime);

            if (match != null)
            {
                // A stored request is dropped when the offer is not expired, or when its
                // expiration is later than the request time. For example, a request made on day 10
                // with an expired offer ending day 12 is removed, while an offer ending day 8
                // keeps it and the method returns true.
                if (!request.IsExpired || expirationDate > match.RequestedOn)
                {
                    RemoveRenewalRequest(request);
                }
            }
            return IsRequested(request);
        }

        public void AddRenewalRequest(OfferRequestDetails offerRequest)
        {
            // Duplicate keys are never added, so the list holds at most one item per key.
            if (IsRequested(offerRequest))
            {
                return;
            }

            var newRenewalRequest = new RenewalRequestItem
            {
                Key = offerRequest.Request.Key,
                RequestedOn = DateTime.UtcNow
            };
            _renewalRequests.Requests.Add(newRenewalRequest);
            SaveCache();
        }

        public void RemoveRenewalRequest(OfferRequestDetails offerRequest)
        {
            // Only the first match is removed, and SaveCache runs only when something was removed.
            var index = _renewalRequests.Requests.FindIndex(r => r.Key == offerRequest.Request.Key);
            if (index > -1)
            {
                _renewalRequests.Requests.RemoveAt(index);
                SaveCache();
            }
        }

        private async Task<bool> SaveOrRemoveRenewalRequest(OfferRequestDetails request, bool saveOrRemove)
        {
            await Task.Delay(0);

            if (saveOrRemove)
            {
                AddRenewalRequest(request);
            }
            else
            {
                RemoveRenewalRequest(request);
            }
            // Returns the flag itself: true after an add, false after a remove.
            return saveOrRemove;
        }
    }
}
