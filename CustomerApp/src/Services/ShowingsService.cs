/*
 * Keeps the user's Instant Access showing records in memory, mirrors them to the cache under one
 * key, and loads them once when constructed. Every change goes through OnShowingSaved, whether a
 * new showing, a status change, submitted feedback or a dismissed feedback prompt. OnShowingSaved
 * rewrites the whole cached entry, broadcasts "ShowingsUpdated" and raises ShowingAdded with the
 * showing's key. Queries return new lists sorted newest first. GetRecentShowingsForFeedback picks
 * completed showings that are still waiting for feedback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CustomerApp.Common.Extensions;
using CustomerApp.Common.Interfaces;
using CustomerApp.Common.Models;
using CustomerApp.Common.Models.Enums;
using CustomerApp.Common.Models.InstantAccess;
using CustomerApp.Common.Models.Listings;
using FormsToolkit;
using MonkeyCache;
using Newtonsoft.Json;

namespace CustomerApp.Services
{
    public class ShowingsService : BaseService, IShowingsService
    {
        /// <summary>
        /// Raised after every saved change to a showing, not only after creation; the argument is
        /// the showing's Instant Access key.
        /// </summary>
        public event EventHandler<string> ShowingAdded;

        private readonly ICustomerApiService _CustomerApiService;

        private UserShowings _UserShowings;
        private const string ShowingsKey = "user-showings";

        public ShowingsService(ICustomerApiService customerApiService)
        {
            _CustomerApiService = customerApiService ?? throw new ArgumentNullException(nameof(customerApiService));

            PopulateShowings();
        }

        /// <summary>
        /// Keeps showings that have no feedback, have not been dismissed, have either completed
        /// status, and have a request time older than the delay. With a delay of 30 minutes, a
        /// showing requested 45 minutes ago qualifies and one requested 20 minutes ago does not.
        /// </summary>
        public List<InstantAccessShowingRecord> GetRecentShowingsForFeedback(int feedbackDelayMinutes)
        {
            var showingRecords = GetShowings();
            if (showingRecords == null) return null;

            return showingRecords
                .Where(x => x.Feedback == null && !x.UserDismissedFeedbackRequest)
                .Where(x => x.ShowingStatus == ShowingStatus.Completed || x.ShowingStatus == ShowingStatus.CompletedViaAccesscode)
                .Where(x => x.RequestDateTime.AddMinutes(feedbackDelayMinutes) < DateTime.UtcNow)
                .ToList();
        }

        public List<InstantAccessShowingRecord> GetShowings()
        {
            // Returns a sorted copy of the list, but the records in it are the stored objects, so
            // changing one alters the state without saving.
            return _UserShowings.Showings.OrderByDescending(x => x.RequestDateTime).ToList();
        }

        public InstantAccessShowingRecord GetShowingByKey(string instantAccessKey)
        {
            // The first match wins if the same key was added more than once.
            return _UserShowings.Showings.FirstOrDefault(x => x.InstantAccessKey == instantAccessKey);
        }

        public List<InstantAccessShowingRecord> GetShowingsByListing(DispositionId dispositionId)
        {
            return _UserShowings.Showings
                .Where(x => x.DispositionId == dispositionId)
                .OrderByDescending(x => x.RequestDateTime)
                .ToList();
        }

        private void PopulateShowings()
        {
            try
            {
                // Type names in the cached JSON are ignored and date strings are not auto-parsed
                // by the reader. The result falls back to an empty set when nothing is cached.
                _UserShowings = _MonkeyCacheService.Get<UserShowings>(ShowingsKey,
                    new JsonSerializerSettings
                    {
                        TypeNameHandling = TypeNameHandling.None,
                        DateParseHandling = DateParseHandling.None
                    }) ?? new UserShowings();
            }
            catch (Exception exception)
            {
                _Logger.Error("An error occurred while attempting to load the user's showing history from the cache.", exception);
            }

            // Covers a failed load, after which the field may still be null, so the service starts
            // with a usable collection.
            if (_UserShowings == null)
            {
                _UserShowings = new UserShowings();
            }
        }

        /// <summary>
        /// Must call this method to save showings to local cache
        /// </summary>
        private void SaveCache()
        {
            if (_MonkeyCacheService.Exists(ShowingsKey))
            {
                _MonkeyCacheService.Empty(ShowingsKey);
            }

            // The entry is cleared and rewritten whole with a one-year lifetime, and listeners are
            // told by message.
            _MonkeyCacheService.Add(ShowingsKey, _UserShowings, TimeSpan.FromDays(365));

            MessagingService.Current.SendMessage("ShowingsUpdated");
        }

        public async Task<bool> CreateShowing(string instantAccessKey, ListingSummary listingSummary)
        {
            try
            {
                // New showings start Pending and are stamped in UTC; no check is made for an
                // existing record with the same key.
                var newInstantAccessShowingRecord = new InstantAccessShowingRecord
                {
                    DispositionId = listingSummary.Id,
                    Address = listingSummary.Address,
                    ImageUrl = listingSummary.DefaultImage,
                    FormattedListPrice = listingSummary.FormattedListPrice,
                    ShowingStatus = ShowingStatus.Pending,
                    InstantAccessKey = instantAccessKey,
                    RequestDateTime = DateTime.UtcNow
                };

                _UserShowings.Showings.Add(newInstantAccessShowingRecord);
                // Persists and raises ShowingAdded before logging. If the log call throws, false
                // is returned even though the showing is already saved.
                OnShowingSaved(instantAccessKey);

                _Logger.Log(
                    "AddShowing",
                    new Dictionary<string, string> { { "ShowingAdded", instantAccessKey } }
                );
                return true;
            }
            catch (Exception exception)
            {
                _Logger.Error("Error while saving showing", exception);
                return false;
            }
        }

        public async Task<bool> UpdateShowingStatus(string instantAccessKey, ShowingStatus status)
        {
            try
            {
                var existingInstantAccessShowing = GetShowingByKey(instantAccessKey);
                // An unknown key reports false and changes nothing.
                if (existingInstantAccessShowing.IsNull()) return false;

                existingInstantAccessShowing.ShowingStatus = status;
                OnShowingSaved(instantAccessKey);

                _Logger.Log(
                    "UpdateShowingStatus",
                    new Dictionary<string, string> { { "ShowingStatusUpdated", instantAccessKey } }
                );
                return true;
            }
            catch (System.Exception exception)
            {
                _Logger.Error("Error while updating showing status", exception);
                return false;
            }
        }

        public async Task<bool> UpdateShowingFeedback(string instantAccessKey, Feedback feedback)
        {
            try
            {
                // The backend call comes first. The local record changes only after a Success
                // response, and any other code returns false.
                var (responseCode, responseObj) = await _CustomerApiService.SubmitInstantAccessFeedbackAsync(feedback);
                if (responseCode != ResponseCode.Success)
                {
                    _Logger.Error("Something went wrong submitting Instant Access Feedback to Helix");
                    return false;
                }

                var existingInstantAccessShowing = GetShowingByKey(instantAccessKey);
                // The backend has the feedback; a tour this phone does not hold has nothing to record.
                if (existingInstantAccessShowing.IsNull()) return true;

                existingInstantAccessShowing.Feedback = feedback;
                OnShowingSaved(instantAccessKey);

                _Logger.Log(
                     "AddShowingFeedback",
                     new Dictionary<string, string> { { "ShowingFeedbackAdded", instantAccessKey } }
                );
                return true;
            }
            catch (Exception exception)
            {
                _Logger.Error("Error while adding feedback to showing", exception);
                return false;
            }
        }

        /// <summary>
        /// Unknown keys are ignored; a dismissed showing is left out of the feedback list from then
        /// on.
        /// </summary>
        public void DismissShowingFeedback(string instantAccessKey)
        {
            var existingInstantAccessShowing = GetShowingByKey(instantAccessKey);
            if (existingInstantAccessShowing.IsNotNull())
            {
                existingInstantAccessShowing.UserDismissedFeedbackRequest = true;
                OnShowingSaved(instantAccessKey);
            }
        }

        private void OnShowingSaved(string instantAccessKey)
        {
            // Saves before raising the event, so handlers run after the change is persisted.
            SaveCache();
            ShowingAdded?.Invoke(this, instantAccessKey);
        }
    }
}
