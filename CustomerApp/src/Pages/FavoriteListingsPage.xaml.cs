/*
 * Xamarin.Forms page compiled from its XAML that writes a log entry each time it appears or
 * disappears, using a logger taken from the FreshIOC container.
 */
using Concrete.Mobile.Logging.Abstractions;
using FreshMvvmExtended;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CustomerApp.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FavoriteListingsPage : ContentPage
    {
        /// <summary>
        /// This resolves while the page is being constructed, so ILogger must already be registered
        /// in FreshIOC before this page is created.
        /// </summary>
        private readonly ILogger _logger = FreshIOC.Container.Resolve<ILogger>();

        public FavoriteListingsPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            _logger.Log("FavoriteListingsPageAppearing", null);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            _logger.Log("FavoriteListingsPageDisappearing", null);
        }
    }
}
