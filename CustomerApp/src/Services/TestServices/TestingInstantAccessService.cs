/*
 * Stands in for the instant access service with fixed answers. Each check returns a static flag
 * that callers set beforehand. Availability is always Yes and the friendly text is always empty,
 * whatever the flags hold.
 */
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Threading.Tasks;
using CustomerApp.Common.Interfaces;
using CustomerApp.Common.Models.Enums;
using CustomerApp.Common.Models;
using Xamarin.Forms.GoogleMaps;

namespace CustomerApp.Services.TestServices
{
    [ExcludeFromCodeCoverage]
    public class TestingInstantAccessService : IInstantAccessService
    {
        /// <summary>
        /// The flags are static, so every instance shares them and a value set by one test stays
        /// until changed.
        /// </summary>
        public static bool VerifiedIdValue { get; set; }
        public static bool EmailRequirementMetValue { get; set; }
        public static bool InCodeDistanceValue { get; set; }
        public static bool SystemCanIAValue { get; set; }
        public static bool UserCanIAValue { get; set; }

        public bool HasVerifiedIdentification()
        {
            return VerifiedIdValue;
        }

        public bool IsEmailRequirementMet()
        {
            return EmailRequirementMetValue;
        }

        /// <summary>
        /// The position is ignored; only InCodeDistanceValue decides the result.
        /// </summary>
        public bool IsInCodeDistance(Position property)
        {
            return InCodeDistanceValue;
        }

        public bool SystemCanInstantAccess()
        {
            return SystemCanIAValue;
        }

        public bool UserCanInstantAccess()
        {
            return UserCanIAValue;
        }

        /// <summary>
        /// Returns an already completed task, ignoring the disposition and the token.
        /// </summary>
        public Task<InstantAccessAvailability> CheckInstantAvailabilityAsync(DispositionId dispositionId, CancellationToken cancellationToken = default) =>
            Task.FromResult(InstantAccessAvailability.Yes);

        public string GetFriendlyTextForIAAvailablity(InstantAccessAvailability availability) => string.Empty;
    }
}
