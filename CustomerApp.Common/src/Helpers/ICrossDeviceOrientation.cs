using Plugin.DeviceOrientation.Abstractions;

namespace CustomerApp.Common.Helpers
{
    /// <summary>
    /// Locks and unlocks the screen orientation.
    /// </summary>
    public interface ICrossDeviceOrientation
    {
        void LockOrientation(DeviceOrientations orientation);

        void UnlockOrientation();
    }
}
