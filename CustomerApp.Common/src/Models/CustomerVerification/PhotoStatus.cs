/*
 * Photo states in which Rejected is 0, so default(PhotoStatus) is Rejected.
 */
namespace CustomerApp.Common.Models.CustomerVerification
{
    public enum PhotoStatus
    {
        Rejected,
        Received
    }
}
