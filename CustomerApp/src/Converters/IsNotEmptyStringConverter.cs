using System;
using System.Globalization;
using Xamarin.Forms;

namespace CustomerApp.Converters
{
    /// <summary>
    /// True when the value is a string that is neither null nor empty.
    /// </summary>
    public class IsNotEmptyStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !string.IsNullOrEmpty(value as string);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
