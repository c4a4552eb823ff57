/*
 * Keeps the listings the user has sent interest cards for. It can look them up by disposition,
 * check for duplicates before a submission and submit the contact request.
 */
using System.Threading.Tasks;
using CustomerApp.Common.Models;
using CustomerApp.Common.Models.Listings;

namespace CustomerApp.Common.Interfaces
{
    public interface IInterestedRepository
    {
        InterestedListings GetInterestedListings();

        bool RemoveInterestedListing(InterestedListing interestedListing);

        bool IsAlreadyInterestedInListing(DispositionId dispositionId);

        InterestedListings GetInterestedListingsByDisposition(DispositionId dispositionId);

        void PopulateInterestedListings();

        Task<bool> SubmitInterestContactRequest(ContactRequest request, DispositionId id);
    }
}
