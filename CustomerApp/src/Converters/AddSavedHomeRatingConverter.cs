/*
 * Picks the heart style for a saved-home rating by reading its Enabled flag and fetching one of
 * two Style resources from the running application's resources.
 */
using System;
using System.Globalization;
using CustomerApp.Common.Models;
using Xamarin.Forms;

namespace CustomerApp.Converters
{
    public class AddSavedHomeRatingConverter : IValueConverter
    {
        /// <summary>
        /// Resource keys that must name Style entries in Application.Current.Resources, because
        /// Convert casts each lookup to Style.
        /// </summary>
        readonly string IsFavorite = "HeartLabel";
        readonly string NotFavorite = "HeartOutlineLabel";

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is SavedHomeRating cast)
            {
                if (!cast.Enabled)
                {
                    return (Style)Application.Current.Resources[NotFavorite];
                }

                return (Style)Application.Current.Resources[IsFavorite];
            }

            return (Style)Application.Current.Resources[NotFavorite];
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
