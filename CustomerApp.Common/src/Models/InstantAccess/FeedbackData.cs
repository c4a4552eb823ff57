namespace CustomerApp.Common.Models.InstantAccess
{
    /// <summary>
    /// Pairs a listing with the key for its showing, so feedback can be tied to that showing.
    /// </summary>
    public class FeedbackData
    {
        /// <summary>
        /// Gets or sets the listing identifier.
        /// </summary>
        public DispositionId ListingId { get; set; }

        /// <summary>
        /// Gets or sets the unlock token.
        /// </summary>
        public string InstantAccessKey { get; set; }
    }
}
