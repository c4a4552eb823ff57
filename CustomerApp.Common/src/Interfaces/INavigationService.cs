/*
 * Moves between pages and view models, with optional modal presentation and arguments. It also
 * swaps between the signup and login pages, opens instant access for a listing, switches tabs, and
 * handles deep links in two steps: ProcessDeepLink takes the URI, and
 * HandleNavigationAfterDeepLinkAsync runs the navigation later.
 */
using System;
using System.Threading.Tasks;
using CustomerApp.Common.Models;
using CustomerApp.Common.Models.Listings;

namespace CustomerApp.Common.Interfaces
{
    public interface INavigationService
    {
        Task<bool> GoBack(bool isModal = false, bool animate = true);

        Task<bool> GoToPage<T>(object args = null, bool isModal = false);

        Task<bool> PopViewModel(object args = null, bool isModal = false);

        /// <summary>
        /// The replace flag defaults to false, and listingDescription is optional.
        /// </summary>
        Task<bool> GoToInstantAccess(DispositionId dispositionId, ListingSummary listing, string listingDescription = null, bool isModal = false, bool replace = false);

        Task<bool> SwapToSignup(SignupLoginData args = null, bool isModal = false);

        Task<bool> SwapToLogin(SignupLoginData args = null, bool isModal = false);

        Task<bool> ReplacePage<T>(object args = null, bool isModal = false);

        void ProcessDeepLink(Uri uri);

        Task HandleNavigationAfterDeepLinkAsync();

        void GoToListingsTab();

        void GoToMyLanvilioTab();
    }
}
