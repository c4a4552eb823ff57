/*
 * Declares the operations for renewal requests: list them, check whether one is requested, save or
 * remove one, and update pending ones one at a time or as a batch.
 */
using CustomerApp.Common.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CustomerApp.Common.Interfaces
{
    public interface IRenewals
    {
        List<RenewalRequestItem> GetRenewalRequests();
        bool IsRequested(OfferRequestDetails renewal);
        Task<bool> SaveRenewalRequest(OfferRequestDetails request, bool saveOrRemove);
        Task UpdatePendingRenewalRequests(IEnumerable<OfferRequestDetails> requests);
        Task<bool> UpdatePendingRenewalRequest(OfferRequestDetails request);
    }
}
