/*
 * Builds a data template whose factory creates a listing view for each item, with fixed padding
 * and both its instant-access and open-home banners turned off, and wraps it in a stack layout.
 */
using CustomerApp.Common.Interfaces;
using CustomerApp.Views;
using Concrete.Mobile.Logging.Abstractions;
using FreshMvvmExtended;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CustomerApp.Pages
{
    public partial class InterestedPage : ContentPage
    {
        private static DataTemplate CreateListingItemTemplate()
        {
            // The lambda runs each time the template is instantiated, so every item gets its own
            // view and layout.
            return new DataTemplate(() =>
            {
                var listingView = new ListingView();
                // Thickness(6, 3, 6, 3) gives 6 units left and right and 3 top and bottom.
                listingView.SetValue(Xamarin.Forms.Layout.PaddingProperty, new Thickness(6, 3, 6, 3));
                listingView.SetValue(ListingView.HideInstantAccessBannerProperty, true);
                listingView.SetValue(ListingView.HideOpenHomeBannerProperty, true);

                var layout = new StackLayout();
                layout.Children.Add(listingView);
                return layout;
            });
        }
    }

}
