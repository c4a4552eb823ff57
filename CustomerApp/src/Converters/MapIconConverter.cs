/*
 * Builds a new Button Style on each conversion from a pin's Tag, reading sizes and colour from the
 * application resources at that moment. A key that is missing or holds another type yields the
 * fallback number given in place.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace CustomerApp.Converters
{
    /// <summary>
    /// Maps a map pin's Tag ("source,isDot", e.g. "Crmls,True") to the Style of its icon button
    /// (MapIconView): a small round dot when isDot is True, else a price label, sized by the
    /// theme's RoundedMapIcon* and MapListingButton* values, in the AccentColor.
    /// </summary>
    public class MapIconConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var parts = (value as string)?.Split(',');
            // True only when the part after the comma parses as true; null, a Tag with no comma or
            // "Crmls,yes" give the price label. "Crmls, True" trims to "True" and gives a dot.
            var isDot = parts != null && parts.Length > 1 && bool.TryParse(parts[1].Trim(), out var dot) && dot;

            var style = new Style(typeof(Button));
            style.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = GetResource("AccentColor", Color.Default) });
            style.Setters.Add(new Setter { Property = Button.PaddingProperty, Value = new Thickness(0) });
            if (isDot)
            {
                style.Setters.Add(new Setter { Property = VisualElement.WidthRequestProperty, Value = GetResource("RoundedMapIconWidth", 16d) });
                style.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = GetResource("RoundedMapIconHeight", 16d) });
                // Button.CornerRadius is an int, so the resource is read as a double and
                // truncated: 8.0 gives 8. A resource stored as an int fails the type test and the
                // fallback 8 is used.
                style.Setters.Add(new Setter { Property = Button.CornerRadiusProperty, Value = (int)GetResource("RoundedMapIconCornerRadius", 8d) });
            }
            else
            {
                style.Setters.Add(new Setter { Property = VisualElement.WidthRequestProperty, Value = GetResource("MapListingButtonWidth", 50d) });
                style.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = GetResource("MapListingButtonHeight", 18d) });
                // Here the fallback is an int, so only an int resource is taken; a double resource
                // is ignored in favour of 2.
                style.Setters.Add(new Setter { Property = Button.CornerRadiusProperty, Value = GetResource("MapListingButtonCornerRadius", 2) });
                style.Setters.Add(new Setter { Property = Button.FontSizeProperty, Value = 10d });
            }

            return style;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Falls back when there is no running Application, the key is absent, or the stored value
        /// is not a T.
        /// </summary>
        private static T GetResource<T>(string key, T fallback)
        {
            return Application.Current != null && Application.Current.Resources.TryGetValue(key, out var value) && value is T typed
                ? typed
                : fallback;
        }
    }
}
