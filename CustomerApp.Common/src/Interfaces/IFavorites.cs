/*
 * Tracks the user's favorite listings and saved home tags. It keeps the list of saved home
 * responses from the backend and raises events carrying a string when a favorite is added or
 * removed. It can check whether one listing is saved in the cloud and can update a saved home
 * through a SavedHomeRequest.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CustomerApp.Common.Models;
using CustomerApp.Common.Models.CustomerProfile;
using CustomerApp.Common.Models.Listings;

namespace CustomerApp.Common.Interfaces
{
    public interface IFavorites
    {
        event EventHandler<string> ListingFavoriteAdded;

        event EventHandler<string> ListingFavoriteRemoved;

        List<SavedHomeResponse> SavedHomeResponses { get; set; }

        Task<Result> AddSavedHomeTagAsync(string tagName);

        Task<SavedHomeResponse> CheckIfListingIsFavoriteInCloudAsync(
            ListingSummary listingSummary);

        Task<bool> DeleteTagAsync(string tagName);

        List<ListingSummary> GetFavoriteListings();

        Task<List<string>> GetUserSavedTagsAsync();

        /// <summary>
        /// The parameter is typed object rather than ListingSummary, so an implementation must
        /// handle whatever types callers pass in.
        /// </summary>
        bool IsFavorite(object listingSummary);

        /// <summary>
        /// saveOrRemove picks the direction of the change. viewModelSharedFrom names the calling
        /// view model, and isLanviLioHome defaults to true.
        /// </summary>
        Task<bool> SaveFavorite(object favorite, bool saveOrRemove, string viewModelSharedFrom, bool isLanviLioHome = true);

        Task<bool> UpdateSavedHome(SavedHomeRequest savedHomeRequest);
    }
}
