/*
 * Turns a bool flag into a tag colour, and the converter parameter says which part of the tag is
 * being coloured.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace CustomerApp.Converters
{
    public class AddSavedHomeTagColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is bool cast)
            {
                switch (parameter as string)
                {
                    // Label and Frame get opposite colours, so true gives white text on an orange
                    // frame and false gives orange text on white.
                    case "Label":
                        return cast ? Color.White : (Color)Application.Current.Resources["OPMonarchOrange"];
                    case "Frame":
                        return cast ? (Color)Application.Current.Resources["OPMonarchOrange"] : Color.White;
                }
            }

            // Non-bool values and any other parameter give null.
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
