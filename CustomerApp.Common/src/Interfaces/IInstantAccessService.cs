/*
 * Decides whether instant access can be offered, from user, system, distance and ID verification
 * checks. It can also ask for availability by disposition. Position here comes from
 * Xamarin.Forms.GoogleMaps.
 */
using System.Threading;
using System.Threading.Tasks;
using CustomerApp.Common.Models;
using CustomerApp.Common.Models.Enums;
using Xamarin.Forms.GoogleMaps;

namespace CustomerApp.Common.Interfaces
{
    public interface IInstantAccessService
    {
        bool UserCanInstantAccess();

        bool SystemCanInstantAccess();

        bool IsInCodeDistance(Position property);

        bool HasVerifiedIdentification();

        Task<InstantAccessAvailability> CheckInstantAvailabilityAsync(DispositionId dispositionId,
            CancellationToken cancellationToken = default);
    }
}
