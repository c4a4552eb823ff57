using System;
using System.Globalization;
using Xamarin.Forms;

namespace CustomerApp.Converters
{
    /// <summary>
    /// Gives the initials circle its Name: the user's full name, or the icon glyph shown when
    /// there is none. The circle works out the initials itself, so the text passes through; null
    /// becomes empty.
    /// </summary>
    public class InitialsCircleNameConverter : IValueConverter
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
