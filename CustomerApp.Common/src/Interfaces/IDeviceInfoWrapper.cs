/*
 * Exposes device and platform details from Xamarin.Essentials through methods, so callers do not
 * read the static DeviceInfo directly.
 */
using System;
using Xamarin.Essentials;

namespace CustomerApp.Common.Interfaces
{
    public interface IDeviceInfoWrapper
    {
        DeviceType GetDeviceType();

        DeviceIdiom GetDeviceIdiom();

        string GetDeviceManufacturer();

        string GetDeviceModel();

        string GetDeviceName();

        DevicePlatform GetPlatform();

        Version GetVersion();

        string GetVersionString();
    }
}
