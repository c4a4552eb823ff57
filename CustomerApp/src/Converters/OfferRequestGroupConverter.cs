using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using CustomerApp.Common.Models;
using MvvmHelpers;
using Xamarin.Forms;

namespace CustomerApp.Converters
{
    /// <summary>
    /// Groups offer request list items by Status, in Status order, as the offer request list
    /// shows them; any other value passes through unchanged.
    /// </summary>
    public class OfferRequestGroupConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is IEnumerable<OfferRequestListItem> items)
            {
                return items.OrderBy(item => item.Status)
                    .GroupBy(item => item.Status)
                    .Select(group => new Grouping<string, OfferRequestListItem>(group.Key, group))
                    .ToList();
            }

            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
