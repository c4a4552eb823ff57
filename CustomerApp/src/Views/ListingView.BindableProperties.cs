/*
 * Registers three bindable properties on the view so XAML and data bindings can set two
 * banner-hiding flags and a details command.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace CustomerApp.Views
{
    public partial class ListingView : ContentView
    {
        /// <summary>
        /// Defaults to false, so the banner stays shown until a binding sets it.
        /// </summary>
        public static readonly BindableProperty HideInstantAccessBannerProperty =
            BindableProperty.Create(nameof(HideInstantAccessBanner), typeof(bool), typeof(ListingView), false);

        public static readonly BindableProperty HideOpenHomeBannerProperty =
            BindableProperty.Create(nameof(HideOpenHomeBanner), typeof(bool), typeof(ListingView), false);

        /// <summary>
        /// Defaults to null, so no command exists until one is bound.
        /// </summary>
        public static readonly BindableProperty SeeDetailsCommandProperty =
            BindableProperty.Create(nameof(SeeDetailsCommand), typeof(ICommand), typeof(ListingView), null);
    }
}
