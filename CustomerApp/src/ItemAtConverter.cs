/*
 * Binding converter that picks one element of a list, using the converter parameter (an int or a
 * numeric string) as the index. Values that are not lists pass through unchanged.
 */
using System;
using System.Collections;
using Xamarin.Forms;

namespace CustomerApp
{
    public class ItemAtConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            int index = 0;
            if (parameter is int)
            {
                index = (int)parameter;
            }
            else if (parameter is string strVal)
            {
                // If the string does not parse, TryParse sets index to 0, so the first element is
                // used.
                int.TryParse(strVal, out index);
            }

            if (value is IList list)
            {
                // An index past the end gives null instead of throwing.
                if (list.Count <= index)
                {
                    return null;
                }

                return list[index];
            }

            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
