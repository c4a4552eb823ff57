/*
 * Wraps the device orientation plugin so that its failures are logged through ILogger instead of
 * reaching the caller. Lock, unlock and the orientation read each catch any exception, and after a
 * failure the read returns DeviceOrientations.Undefined. The OrientationChanged accessors pass
 * handlers straight to the plugin without a try block, so an exception there still propagates.
 */
using System;
using Concrete.Mobile.Logging.Abstractions;
using CustomerApp.Common.Helpers;
using Plugin.DeviceOrientation.Abstractions;

namespace CustomerApp.Helpers
{
    public class CrossDeviceOrientationWrapper : ICrossDeviceOrientation, IDeviceOrientation
    {
        private readonly IDeviceOrientation _deviceOrientation;
        private readonly ILogger _logger;

        /// <summary>
        /// Both dependencies are required; a null argument throws ArgumentNullException at
        /// construction.
        /// </summary>
        public CrossDeviceOrientationWrapper(IDeviceOrientation deviceOrientation, ILogger logger)
        {
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
            _deviceOrientation = deviceOrientation ?? throw new ArgumentNullException(nameof(deviceOrientation));
        }

        /// <summary>
        /// A failed lock is only logged, so callers cannot tell it apart from success.
        /// </summary>
        public void LockOrientation(DeviceOrientations orientation)
        {
            try
            {
                _deviceOrientation.LockOrientation(orientation);
            }
            catch (Exception exc)
            {
                _logger.Error("Unable to lock device's orientation", exc);
            }
        }

        public void UnlockOrientation()
        {
            try
            {
                _deviceOrientation.UnlockOrientation();
            }
            catch (Exception exc)
            {
                _logger.Error("Unable to unlock device's orientation", exc);
            }
        }

        public DeviceOrientations CurrentOrientation
        {
            get
            {
                try
                {
                    return _deviceOrientation.CurrentOrientation;
                }
                catch (Exception exc)
                {
                    _logger.Error("Unable to access the device's current orienation", exc);
                }

                // Reached only after a caught exception, since a successful read returns inside
                // the try.
                return DeviceOrientations.Undefined;
            }
        }

        public event OrientationChangedEventHandler OrientationChanged
        {
            add
            {
                _deviceOrientation.OrientationChanged += value;
            }
            remove
            {
                _deviceOrientation.OrientationChanged -= value;
            }
        }
    }
}
