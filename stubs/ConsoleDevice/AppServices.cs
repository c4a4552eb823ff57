// Part of the stand-in phone: what the platform heads register for the app through
// Xamarin.Forms' DependencyService (the busy indicator, the UI kit's culture and orientation
// services).
using System;
using System.Globalization;
using CustomerApp.Common.Interfaces;
using UXDivers.Grial;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace ConsoleDevice
{
    static class AppServices
    {
        static PhoneBusyIndicator BusyIndicator = new PhoneBusyIndicator();

        /// <summary>The busy indicator's message while it shows ("" without one), else null.</summary>
        public static string BusyMessage => BusyIndicator.Message;

        public static void Register()
        {
            DependencyService.RegisterSingleton<IBusyIndicatorService>(BusyIndicator);
            DependencyService.RegisterSingleton<ICultureServiceLocator>(new CultureServiceLocator());
            DependencyService.RegisterSingleton<IDeviceOrientationServiceLocator>(new OrientationServiceLocator());
        }

        /// <summary>
        /// Registers a new, hidden busy indicator for a new app: an earlier app that is left busy
        /// keeps its own.
        /// </summary>
        public static void RenewBusyIndicator()
        {
            BusyIndicator = new PhoneBusyIndicator();
            DependencyService.RegisterSingleton<IBusyIndicatorService>(BusyIndicator);
        }

        /// <summary>A busy overlay, shown on the screen as "(busy: message)".</summary>
        sealed class PhoneBusyIndicator : IBusyIndicatorService
        {
            volatile string _message;

            public string Message => _message;

            public void Show(string message = null)
            {
                _message = message ?? string.Empty;
            }

            public void Hide()
            {
                _message = null;
            }
        }

        /// <summary>The phone's culture: the process's current culture.</summary>
        sealed class CultureServiceLocator : ICultureServiceLocator, ICultureService
        {
            public ICultureService Service => this;

            public CultureInfo CurrentCulture => CultureInfo.CurrentCulture;
        }

        /// <summary>The screen's orientation, from Xamarin.Forms' device info.</summary>
        sealed class OrientationServiceLocator : IDeviceOrientationServiceLocator, UXDivers.Grial.IDeviceOrientation
        {
            public OrientationServiceLocator()
            {
                Device.Info.PropertyChanged += (sender, args) =>
                {
                    if (args.PropertyName == nameof(DeviceInfo.CurrentOrientation))
                    {
                        OrientationChanged?.Invoke(this, EventArgs.Empty);
                    }
                };
            }

            public UXDivers.Grial.IDeviceOrientation Service => this;

            public bool IsPortrait => Device.Info.CurrentOrientation.IsPortrait();

            public event EventHandler OrientationChanged;
        }
    }
}
