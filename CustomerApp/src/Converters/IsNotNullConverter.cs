using System;
using System.Globalization;
using Xamarin.Forms;

namespace CustomerApp.Converters
{
    /// <summary>
    /// True when the value is not null, e.g. to show an element only while it has something to
    /// show.
    /// </summary>
    public class IsNotNullConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value != null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
