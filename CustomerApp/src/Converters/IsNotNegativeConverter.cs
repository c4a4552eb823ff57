using System;
using System.Globalization;
using Xamarin.Forms;

namespace CustomerApp.Converters
{
    /// <summary>
    /// True when the number is zero or more; a count of -1 marks an entry with no count to show.
    /// Null and non-numbers give false.
    /// </summary>
    public class IsNotNegativeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is IConvertible number && !(value is string))
            {
                return number.ToDouble(CultureInfo.InvariantCulture) >= 0;
            }

            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
