/*
 * Holds one showing record and a count of showings missing feedback, as plain data.
 */
using CustomerApp.Common.Models.InstantAccess;

namespace CustomerApp.Common.Models
{
    public class FeedbackNotificationData
    {
        public InstantAccessShowingRecord Showing { get; set; }

        public int NumberShowingsMissingFeedback { get; set; }
    }
}
