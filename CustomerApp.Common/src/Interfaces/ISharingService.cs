/*
 * Shares either a full Listing or a ListingSummary, with a string naming the view model it came
 * from, returning a bool task.
 */
using CustomerApp.Common.Models.Listings;
using System.Threading.Tasks;

namespace CustomerApp.Common.Interfaces
{
    public interface ISharingService
    {
        Task<bool> Share(Listing listing, string viewModelSharedFrom);
        Task<bool> Share(ListingSummary listingSummary, string viewModelSharedFrom);
    }
}
