using CustomerApp.Common.Models.CustomerProfile;

namespace CustomerApp.Common.Models
{
    /// <summary>
    /// Opens the rate-and-tag popup for a saved home. SavedHomeResponse, when set, holds the
    /// rating and tags already saved.
    /// </summary>
    public class AddSavedHomeUserRequest
    {
        public string ListingId { get; set; }
        public string SavedFromViewModel { get; set; }
        public SavedHomeResponse SavedHomeResponse { get; set; }
    }
}
