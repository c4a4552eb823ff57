/*
 * Shows decimal and double amounts as whole-unit currency text, and turns edited text back into a
 * positive long by keeping only its digits.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using CustomerApp.Common.Extensions;
using Xamarin.Forms;

namespace CustomerApp.Converters
{
    public class CurrencyConverter : IValueConverter
    {
        public object Convert(object value , Type targetType , object parameter , CultureInfo culture)
        {
            // Without a culture, en-US formatting is used; C0 rounds to no decimal places.
            culture = culture ?? new CultureInfo("en-US");

            if (value is decimal)
                return decimal.Parse(value.ToString()).ToString("C0", culture);

            if (value is double)
                return double.Parse(value.ToString()).ToString("C0", culture);

            return value;
        }

        public object ConvertBack(object value , Type targetType , object parameter , CultureInfo culture)
        {
            if (value.IsNull())
            {
                return value;
            }

            // Every non-digit is removed, so "$1,234" becomes "1234" and parses to 1234.
            var strippedCurrency = Regex.Replace(value.ToString(), @"\D", "");

            if (strippedCurrency.Length <= 0)
            {
                return null;
            }

            // Digit strings beyond long's range fail to parse and give null, as does a value of
            // zero.
            if (!long.TryParse(strippedCurrency, out var parsedLong))
            {
                return null;
            }

            if (parsedLong <= 0)
            {
                return null;
            }

            return parsedLong;
        }
    }
}
