namespace CustomerApp.Common.Models.InstantAccess
{
    /// <summary>
    /// Reports the lock state after the unlock call.
    /// </summary>
    public class InstantAccessUnlockResponse
    {
        /// <summary>
        /// Gets or sets the boolean value of the lock.
        /// </summary>
        public bool DoorIsLocked { get; set; }
    }
}
