/*
 * Notification kinds with explicit values. Undefined (0) is the default.
 */
namespace CustomerApp.Common.Models.Enums
{
    public enum NotificationType
    {
        Undefined = 0,
        Confirmation = 1,
        Notification = 2,
        Success = 3,
        Error = 4,
        Warning = 5
    }
}
