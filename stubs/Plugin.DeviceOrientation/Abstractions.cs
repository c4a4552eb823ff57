// Stand-in for the device orientation plugin's abstractions: the orientations, the change event
// and the orientation interface the app's wrapper implements.
using System;

namespace Plugin.DeviceOrientation.Abstractions
{
    public enum DeviceOrientations
    {
        Undefined,
        Portrait,
        Landscape
    }

    public class OrientationChangedEventArgs : EventArgs
    {
        public DeviceOrientations Orientation { get; set; }
    }

    public delegate void OrientationChangedEventHandler(object sender, OrientationChangedEventArgs e);

    /// <summary>
    /// The screen's orientation and its lock.
    /// </summary>
    public interface IDeviceOrientation
    {
        void LockOrientation(DeviceOrientations orientation);

        void UnlockOrientation();

        DeviceOrientations CurrentOrientation { get; }

        event OrientationChangedEventHandler OrientationChanged;
    }
}
