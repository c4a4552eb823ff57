/*
 * Combines several bound values into one bool that is true only when every value is the boolean
 * true, and can push true back to all sources.
 */
using System;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;

namespace CustomerApp.Converters
{
    public class AllTrueMultiConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // A target type that cannot take a bool gets false; an empty array skips the loop and
            // returns true.
            if (values == null || !targetType.IsAssignableFrom(typeof(bool)))
            {
                return false;
            }

            foreach (var value in values)
            {
                // Nulls and non-bool values count as false.
                var cast = value is bool ? (bool) value: false;
            
                if (!cast)
                {
                    return false;
                }
            }


            return true;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            if (value is bool cast)
            {
                if (targetTypes.Any(t => !t.IsAssignableFrom(typeof(bool))))
                {
                    return null;
                }

                // Only true is pushed back; false and non-bool values give null.
                if (cast)
                {
                    return targetTypes.Select(t => (object)true).ToArray();
                }
            }

            return null;
        }
    }
}
