// Stand-in for the device orientation plugin: CrossDeviceOrientation.Current. The stand-in phone
// is held upright; locking it to another orientation turns the screen and raises
// OrientationChanged, unlocking leaves it as it is.
using System;
using Plugin.DeviceOrientation.Abstractions;

namespace Plugin.DeviceOrientation
{
    /// <summary>
    /// The phone's screen orientation.
    /// </summary>
    public static class CrossDeviceOrientation
    {
        static readonly Lazy<IDeviceOrientation> Implementation = new Lazy<IDeviceOrientation>(() => new ScreenOrientation());

        public static IDeviceOrientation Current => Implementation.Value;
    }

    class ScreenOrientation : IDeviceOrientation
    {
        readonly object _gate = new object();
        DeviceOrientations _current = DeviceOrientations.Portrait;

        public DeviceOrientations CurrentOrientation
        {
            get
            {
                lock (_gate)
                {
                    return _current;
                }
            }
        }

        public event OrientationChangedEventHandler OrientationChanged;

        public void LockOrientation(DeviceOrientations orientation)
        {
            bool turned;
            lock (_gate)
            {
                turned = orientation != DeviceOrientations.Undefined && orientation != _current;
                if (turned)
                {
                    _current = orientation;
                }
            }

            if (turned)
            {
                OrientationChanged?.Invoke(this, new OrientationChangedEventArgs { Orientation = orientation });
            }
        }

        public void UnlockOrientation()
        {
            // Nobody turns the stand-in phone, so the screen keeps its orientation.
        }
    }
}
