/*
 * Showings are identified by an instantAccessKey string. One is created from a ListingSummary, and
 * its status and feedback are updated asynchronously, each returning a bool. Records can be read
 * by key, by listing disposition, or as recent showings awaiting feedback after a delay in
 * minutes. ShowingAdded raises a string.
 */
using CustomerApp.Common.Models;
using CustomerApp.Common.Models.Enums;
using CustomerApp.Common.Models.InstantAccess;
using CustomerApp.Common.Models.Listings;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CustomerApp.Common.Interfaces
{
    public interface IShowingsService
    {
        event EventHandler<string> ShowingAdded;
        List<InstantAccessShowingRecord> GetShowings();
        List<InstantAccessShowingRecord> GetRecentShowingsForFeedback(int feedbackDelayMinutes);
        InstantAccessShowingRecord GetShowingByKey(string instantAccessKey);
        List<InstantAccessShowingRecord> GetShowingsByListing(DispositionId dispositionId);
        Task<bool> CreateShowing(string instantAccessKey, ListingSummary listingSummary);
        Task<bool> UpdateShowingStatus(string instantAccessKey, ShowingStatus status);
        Task<bool> UpdateShowingFeedback(string instantAccessKey, Feedback feedback);
        void DismissShowingFeedback(string instantAccessKey);
    }
}
