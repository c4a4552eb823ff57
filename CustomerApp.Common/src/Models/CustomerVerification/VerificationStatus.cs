/*
 * Unverified is 0, so a default or unset value reads as Unverified.
 */
namespace CustomerApp.Common.Models.CustomerVerification
{
    public enum VerificationStatus
    {
        Unverified,
        Verified
    }
}
