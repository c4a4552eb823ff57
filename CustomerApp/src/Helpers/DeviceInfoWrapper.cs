/*
 * Puts the Xamarin.Essentials device information service behind IDeviceInfoWrapper so it can be
 * injected. Each method returns one property of the wrapped service, read at call time.
 * CrossPermissionsWrapper uses GetPlatform and GetVersion to choose its iOS 14 location path.
 */
using System;
using CustomerApp.Common.Interfaces;
using Xamarin.Essentials;
using Xamarin.Essentials.Interfaces;

namespace CustomerApp.Helpers
{
    public class DeviceInfoWrapper : IDeviceInfoWrapper
    {
        private readonly IDeviceInfo _DeviceInfo;

        public DeviceInfoWrapper(IDeviceInfo deviceInfo)
        {
            // A null service throws ArgumentNullException here instead of on the first getter
            // call.
            _DeviceInfo = deviceInfo ?? throw new ArgumentNullException(nameof(deviceInfo));
        }

        public DeviceType GetDeviceType()
        {
            return _DeviceInfo.DeviceType;
        }
        
        public DeviceIdiom GetDeviceIdiom()
        {
            return _DeviceInfo.Idiom;
        }

        public string GetDeviceManufacturer()
        {
            return _DeviceInfo.Manufacturer;
        }

        public string GetDeviceModel()
        {
            return _DeviceInfo.Model;
        }
        
        public string GetDeviceName()
        {
            return _DeviceInfo.Name;
        }

        public DevicePlatform GetPlatform()
        {
            return _DeviceInfo.Platform;
        }
        
        public Version GetVersion()
        {
            return _DeviceInfo.Version;
        }

        public string GetVersionString()
        {
            return _DeviceInfo.VersionString;
        }
    }
}
