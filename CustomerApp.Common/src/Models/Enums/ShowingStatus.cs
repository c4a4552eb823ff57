/*
 * Showing states numbered implicitly from ShowingKeyRequestedApp = 0 to CompletedViaAccesscode =
 * 14. Inserting or moving a member renumbers all the members after it.
 */
namespace CustomerApp.Common.Models.Enums
{
    public enum ShowingStatus
    {
        ShowingKeyRequestedApp,
        ShowingUnlockRequestedApp,
        ShowingUnlockSuccessApp,
        ShowingConfirmedSuccessApp,
        ShowingConfirmedFailureApp,
        ShowingKeyRequestedCustomerCare,
        ShowingAccessCodeRequestedCustomerCare,
        ShowingAccessCodeReturnedCustomerCare,
        ShowingAccessCodeConfirmedSuccessCustomerCare,
        Pending,
        OpeningDoor,
        Confirmed,
        NeedHelpOpeningDoor,
        Completed,
        CompletedViaAccesscode
    }
}
