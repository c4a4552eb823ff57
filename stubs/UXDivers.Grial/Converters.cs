// Stand-in for the UI kit's value helpers: a bool-to-value converter and a thickness that
// depends on the device orientation.
using System;
using System.Globalization;
using Xamarin.Forms;

namespace UXDivers.Grial
{
    /// <summary>
    /// Turns true into <see cref="TrueValue"/> and anything else into <see cref="FalseValue"/>;
    /// back, a value equal to <see cref="TrueValue"/> is true.
    /// </summary>
    public class BooleanToObjectConverter<T> : IValueConverter
    {
        public T TrueValue { get; set; }

        public T FalseValue { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool flag && flag ? TrueValue : FalseValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Equals(value, TrueValue);
        }
    }

    /// <summary>
    /// A thickness with one value for portrait and one for landscape. Where a Thickness is
    /// wanted it converts to the value for the orientation at that moment (from the registered
    /// <see cref="IDeviceOrientationServiceLocator"/>; portrait when none is registered).
    /// </summary>
    public class OnOrientationThickness
    {
        public Thickness Portrait { get; set; }

        public Thickness Landscape { get; set; }

        public static implicit operator Thickness(OnOrientationThickness value)
        {
            if (value == null)
            {
                return default(Thickness);
            }
            return IsPortrait() ? value.Portrait : value.Landscape;
        }

        private static bool IsPortrait()
        {
            try
            {
                var locator = DependencyService.Get<IDeviceOrientationServiceLocator>(DependencyFetchTarget.GlobalInstance);
                return locator?.Service?.IsPortrait ?? true;
            }
            catch (InvalidOperationException)
            {
                // No platform set up yet: DependencyService cannot look anything up.
                return true;
            }
        }
    }
}
