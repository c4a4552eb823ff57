/*
 * Builds the templates the page hands to its map and its similar-nearby listings. Each template
 * property wraps a factory method. The pin factory binds pin fields by name to the data item and
 * draws the pin as a custom view, styled by a converter fetched from page or application
 * resources.
 */
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using Xamarin.Forms.Xaml;

using CustomerApp.Common.Constants;
using CustomerApp.Controls;
using CustomerApp.Views;

namespace CustomerApp.Pages
{
    public partial class DispositionDetailsPage : ContentPage
    {
        /// <summary>
        /// Each read of this property builds a new DataTemplate, since nothing is cached.
        /// </summary>
        public DataTemplate MapPinTemplate => new DataTemplate(CreateMapPin);

        public DataTemplate SimilarNearbyItemTemplate => new DataTemplate(CreateSimilarNearbyItem);

        object CreateMapPin()
        {
            var pin = new Pin();
            pin.SetBinding(Pin.AddressProperty, "Address");
            pin.SetBinding(Pin.LabelProperty, "Label");
            pin.SetBinding(Pin.PositionProperty, "Position");

            // This is null if neither resource dictionary holds the key, and the style binding
            // then runs with no converter.
            var mapIconConverter = FindResource<IValueConverter>("MapIconConverter");

            var iconView = new MapIconView();
            iconView.SetBinding(Element.AutomationIdProperty, new Binding("Label", source: pin));
            // The path goes through the pin's binding context, so the data item's Tag picks the
            // icon style.
            iconView.SetBinding(VisualElement.StyleProperty, new Binding("BindingContext.Tag", converter: mapIconConverter, source: pin));
            iconView.SetBinding(Button.TextProperty, new Binding("Label", source: pin));
            iconView.SetValue(Button.TextColorProperty, Color.White);

            var icon = new BitmapDescriptor();
            // The View type makes the descriptor render iconView as the marker image.
            icon.SetValue(BitmapDescriptor.TypeProperty, BitmapDescriptorType.View);
            icon.SetValue(BitmapDescriptor.ViewProperty, iconView);
            pin.SetValue(Pin.IconProperty, icon);

            return pin;
        }

        object CreateSimilarNearbyItem()
        {
            // Cards have a fixed 300 by 350 size so every similar listing keeps the same
            // footprint. The card sets its own AutomationId, which can be set only once, so the
            // item's id goes on a frame around it.
            var listingView = new ListingView
            {
                Padding = new Thickness(6),
                WidthRequest = 300,
                HeightRequest = 350
            };

            return new ContentView { AutomationId = "DispositionDetailsPageSimilarNearbyViewRepeaterItem", Content = listingView };
        }

        T FindResource<T>(string key)
        {
            // Page resources are checked before application ones, so a page entry overrides one
            // with the same key. A value of another type makes the cast throw.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return (T)value;

            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
                return (T)value;

            return default(T);
        }
    }
}
