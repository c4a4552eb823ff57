/*
 * Binding converter that repeats the bound value into an array of Tuples, pairing it with
 * positions 0 through count minus 1. The count comes from the converter parameter as an int or a
 * numeric string. A count of zero or less, including an unparsable string, gives a single pair at
 * position 0.
 */
using System;
using Xamarin.Forms;

namespace CustomerApp
{
    public class OneToManyConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            int groupSize = 0;
            if (parameter is int)
            {
                groupSize = (int)parameter;
            }
            else if (parameter is string strVal)
            {
                int.TryParse(strVal, out groupSize);
            }

            if (groupSize > 0)
            {
                var arr = new object[groupSize];
                for(int i=0; i<groupSize; i++)
                {
                    // Every entry holds the same value and differs only in its position, so count
                    // 3 gives (v,0), (v,1), (v,2).
                    arr[i] = new Tuple<object, int>(value, i);
                }

                return arr;
            }

            return new[] { new Tuple<object, int>(value, 0) };
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
