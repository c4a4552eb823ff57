/*
 * Builds the item template for property images: each item becomes a grid with an aspect-filled
 * image sourced from the item, and a tap runs the page's ImageTappedCommand with that item.
 * FindColor prefers page resources over application ones.
 */
namespace CustomerApp.Pages
{
    using CustomerApp.Common.Constants;
    using CustomerApp.Common.Models.Responses;
    using CustomerApp.Helpers;
    using CustomerApp.ViewModels;
    using FFImageLoading.Forms;
    using FFImageLoading.Svg.Forms;
    using Xamarin.Forms;
    using Xamarin.Forms.GoogleMaps;

    public partial class DispositionDetailsPage : ContentPage
    {
        /// <summary>
        /// Each read of this property creates a new DataTemplate.
        /// </summary>
        public DataTemplate PropertyImageTemplate => new DataTemplate(() =>
        {
            var image = new SvgCachedImage
            {
                StyleId = "defaultImg",
                Aspect = Aspect.AspectFill,
                AutomationId = "DispositionDetailsPagePropertyImage",
                BackgroundColor = FindColor("OPReallyDarkBlue")
            };
            image.SetBinding(CachedImage.SourceProperty, ".");

            var tap = new TapGestureRecognizer();
            // Resolved against detailsPage's binding context, since the template's own context is
            // the item.
            tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.ImageTappedCommand", source: detailsPage));
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
            image.GestureRecognizers.Add(tap);

            return new Grid { Children = { image } };
        });

        private Color FindColor(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return (Color)value;
            }

            // Throws if the key is missing here too.
            return (Color)Application.Current.Resources[key];
        }
    }
}
