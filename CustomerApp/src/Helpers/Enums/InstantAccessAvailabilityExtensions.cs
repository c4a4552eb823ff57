/*
 * Maps each InstantAccessAvailability reason to its localized message from AppResources.
 */
using CustomerApp.Common.Models.Enums;
using CustomerApp.Resx;

namespace CustomerApp.Helpers.Enums
{
    /// <summary>
    /// The message shown to the user for an instant access answer.
    /// </summary>
    public static class InstantAccessAvailabilityExtensions
    {
        public static string GetFriendlyText(this InstantAccessAvailability availability)
        {
            // Each listed reason has its own resource. CustomerWithoutEmailVerification reads the
            // resource named CustomerEmailNotVerified.
            switch (availability)
            {
                case InstantAccessAvailability.UnavailableDueToUnspecifiedReason:
                    return AppResources.InstantAccessError_UnavailableDueToUnspecifiedReason;
                case InstantAccessAvailability.UnavailableInMarket:
                    return AppResources.InstantAccessError_UnavailableInMarket;
                case InstantAccessAvailability.NoActiveDoorLock:
                    return AppResources.InstantAccessError_NoActiveDoorLock;
                case InstantAccessAvailability.NotInValidDispositionStatus:
                    return AppResources.InstantAccessError_NotInValidDispositionStatus;
                case InstantAccessAvailability.NotWithinStartAndEndDates:
                    return AppResources.InstantAccessError_NotWithinStartAndEndDates;
                case InstantAccessAvailability.NotWithinInstantAccessHours:
                    return AppResources.InstantAccessError_NotWithinInstantAccessHours;
                case InstantAccessAvailability.UnavailableDueToOpenHouse:
                    return AppResources.InstantAccessError_UnavailableDueToOpenHouse;
                case InstantAccessAvailability.CustomerWithoutDriversLicenseVerification:
                    return AppResources.InstantAccessError_CustomerWithoutDriversLicenseVerification;
                case InstantAccessAvailability.CustomerWithoutEmailVerification:
                    return AppResources.InstantAccessError_CustomerEmailNotVerified;
                // Any value without a case here, whatever it is, gets the generic instant access
                // error.
                default:
                    return AppResources.InstantAccessError_Generic;
            }
        }
    }
}
