using CustomerApp.Common.Models.Listings;

namespace CustomerApp.Common.Models.InstantAccess
{
    /// <summary>
    /// Passed into identity verification. IsOnboardingInstantAccess marks whether it started from
    /// the instant access flow.
    /// </summary>
    public class VerifyIdentificationData
    {
        /// <summary>
        /// Gets or sets the listing identifier.
        /// </summary>
        public DispositionId DispositionId { get; set; }

        /// <summary>
        /// Gets or sets the listing image.
        /// </summary>
        public ListingSummary ListingSummary { get; set; }

        public bool IsOnboardingInstantAccess { get; set; }
    }
}
