/*
 * Sends the instant access calls that unlock a door, upload an ID photo and confirm a showing.
 * Each returns a ResponseCode with a response string, so callers must check the code before using
 * the text.
 */
using System.Threading.Tasks;
using CustomerApp.Common.Models;
using CustomerApp.Common.Models.Enums;
using CustomerApp.Common.Models.InstantAccess;

namespace CustomerApp.Common.Interfaces
{
    public interface IOpportunitiesApiService
    {
        Task<(ResponseCode response, string unlockResponse)> InstantAccessUnlockDoorAsync(InstantAccessUnlockRequest request);

        Task<(ResponseCode response, string unlockResponse)> UploadIdentificationPhotoAsync(PhotoVerificationRequest photoVerificationRequest);

        Task<(ResponseCode response, string unlockResponse)> ConfirmInstantAccessShowingAsync(ConfirmInstantAccessShowingRequest request);
    }
}
