// Stand-in for the UI kit's platform services: culture and device orientation, reached through
// locators that the platform registers with DependencyService.
using System;
using System.Globalization;

namespace UXDivers.Grial
{
    /// <summary>
    /// The culture the app formats numbers and dates with.
    /// </summary>
    public interface ICultureService
    {
        CultureInfo CurrentCulture { get; }
    }

    /// <summary>
    /// Registered by the platform with DependencyService; hands out the culture service.
    /// </summary>
    public interface ICultureServiceLocator
    {
        ICultureService Service { get; }
    }

    /// <summary>
    /// Whether the device is held upright, and a notice when that changes.
    /// </summary>
    public interface IDeviceOrientation
    {
        bool IsPortrait { get; }

        event EventHandler OrientationChanged;
    }

    /// <summary>
    /// Registered by the platform with DependencyService; hands out the orientation service.
    /// </summary>
    public interface IDeviceOrientationServiceLocator
    {
        IDeviceOrientation Service { get; }
    }
}
