/*
 * Each reason is its own bit, so reasons combine with bitwise OR and are tested with AND. For
 * example, NoActiveDoorLock | NotWithinInstantAccessHours is 8 | 64 = 72, while None (0) has no
 * bit set.
 */
namespace CustomerApp.Common.Models.Enums
{
    public enum InstantAccessAvailability
    {
        None = 0,
        Available = 1 << 0,
        UnavailableDueToUnspecifiedReason = 1 << 1,
        UnavailableInMarket = 1 << 2,
        NoActiveDoorLock = 1 << 3,
        NotInValidDispositionStatus = 1 << 4,
        NotWithinStartAndEndDates = 1 << 5,
        NotWithinInstantAccessHours = 1 << 6,
        UnavailableDueToOpenHouse = 1 << 7,
        CustomerWithoutDriversLicenseVerification = 1 << 8,
        CustomerBlocklistedWithDenial = 1 << 9,
        CustomerBlocklistedWithAlert = 1 << 10,
        CustomerWithoutEmailVerification = 1 << 11,

        // Other names the app uses for the same reasons.
        OK = Available,
        /// <summary>
        /// Each alias shares a value with a reason, so ToString on such a value may return either
        /// name. Compare by value, not by text.
        /// </summary>
        Yes = Available,
        Error = UnavailableDueToUnspecifiedReason,
        UnknownError = UnavailableDueToUnspecifiedReason,
        NotAvailable = UnavailableDueToUnspecifiedReason,
        Disabled = UnavailableDueToUnspecifiedReason,
        NotVerified = CustomerWithoutDriversLicenseVerification,
        EmailVerificationRequired = CustomerWithoutEmailVerification,
    }
}
