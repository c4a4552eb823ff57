using System;
using System.Globalization;
using Xamarin.Forms;

namespace CustomerApp.Converters
{
    /// <summary>
    /// Gives the initials circle its FontFamily: the app font for initials, the icon font for the
    /// glyph, as the view model chose it; null becomes empty, which the circle ignores.
    /// </summary>
    public class InitialsCircleFontFamilyConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value as string ?? string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
