/*
 * Builds, in code, the view shown when the search list is empty: a cached "no_results" image above
 * two centred labels, inside an outer layout that fills the available space. Each label's text is
 * bound through a translation key. Each label's colour comes from FindResource, which checks the
 * page's resources before the application's and throws when neither has the key, so that resource
 * must exist before the template is built.
 */
using System.Collections.Generic;
using FFImageLoading.Forms;
using UXDivers.Grial;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Xaml.Internals;

namespace CustomerApp.Pages
{
    public partial class SearchPage
    {
        /// <summary>
        /// Each call builds a new, separate view tree.
        /// </summary>
        private object LoadEmptyListTemplate()
        {
            var image = new CachedImage
            {
                Source = (ImageSource)new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString("no_results"),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.Start,
                Margin = new Thickness(0d, 10d, 0d, 10d)
            };

            var emptyText = CreateEmptyListLabel("HomesListEmptyText");
            var emptyTextMore = CreateEmptyListLabel("HomesListEmptyTextMore");

            var content = new StackLayout
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand
            };
            content.Children.Add(image);
            content.Children.Add(emptyText);
            content.Children.Add(emptyTextMore);

            var container = new StackLayout
            {
                Spacing = 30d,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            container.Children.Add(content);

            return container;
        }

        private Label CreateEmptyListLabel(string translationKey)
        {
            var label = new Label
            {
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = 14d
            };

            label.TextColor = (Color)FindResource("OPDetailsGrey");

            // The label's text comes from a Binding that the extension provides for the key, not
            // from a string set directly.
            var translation = new TranslateExtension { Key = translationKey };
            var binding = ((IMarkupExtension<Binding>)translation).ProvideValue(new XamlServiceProvider());
            label.SetBinding(Label.TextProperty, binding);

            return label;
        }

        private object FindResource(string key)
        {
            // For the same key, page resources win over application ones.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;

            if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;

            // This exception passes out through CreateEmptyListLabel and LoadEmptyListTemplate, so
            // building the template fails.
            throw new KeyNotFoundException($"StaticResource not found for key {key}");
        }
    }
}
