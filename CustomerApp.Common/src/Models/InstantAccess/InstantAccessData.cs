using CustomerApp.Common.Models.Listings;

namespace CustomerApp.Common.Models.InstantAccess
{
    /// <summary>
    /// Carries state through the unlock flow. DispositionId and ListingSummary are set
    /// independently and are not kept in sync.
    /// </summary>
    public class InstantAccessData
    {
        /// <summary>
        /// Gets or sets the listing identifier.
        /// </summary>
        public DispositionId DispositionId { get; set; }

        /// <summary>
        /// Gets or sets the listing image.
        /// </summary>
        public ListingSummary ListingSummary { get; set; }

        /// <summary>
        /// Gets or sets the unlock token.
        /// </summary>
        public string InstantAccessKey { get; set; }

        /// <summary>
        /// Gets or sets the listing description.
        /// </summary>
        public string ListingDescription { get; set; }

    }
}
