/*
 * Builds the map pin template for the search page: each bound item becomes a Pin carrying its
 * address, label and position, with an icon rendered from a MapIconView styled by the item's Tag.
 */
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using CustomerApp.Controls;

namespace CustomerApp.Pages
{
    public partial class SearchPage : ContentPage
    {
        private DataTemplate CreatePinTemplate()
        {
            return new DataTemplate(() =>
            {
                var pin = new Pin();
                pin.SetBinding(Pin.AddressProperty, "Address");
                pin.SetBinding(Pin.LabelProperty, "Label");
                pin.SetBinding(Pin.PositionProperty, "Position");

                var icon = new BitmapDescriptor();
                // View type makes the map draw the view assigned below rather than a bitmap.
                icon.SetValue(BitmapDescriptor.TypeProperty, BitmapDescriptorType.View);

                var iconView = new MapIconView();
                iconView.SetBinding(Element.AutomationIdProperty, new Binding("Label", source: pin));
                // Using the pin as the source reaches the bound item through BindingContext; a
                // missing resource leaves the converter null.
                iconView.SetBinding(VisualElement.StyleProperty, new Binding("BindingContext.Tag",
                    converter: FindResource("MapIconConverter") as IValueConverter,
                    source: pin));
                iconView.SetBinding(Button.TextProperty, new Binding("Label", source: pin));
                iconView.TextColor = Color.White;

                icon.SetValue(BitmapDescriptor.ViewProperty, iconView);
                pin.Icon = icon;
                return pin;
            });
        }

        private object FindResource(string key)
        {
            // Page resources shadow application resources with the same key; null means neither
            // holds it.
            if (Resources.TryGetValue(key, out var value))
            {
                return value;
            }
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
            {
                return value;
            }
            return null;
        }
    }
}
