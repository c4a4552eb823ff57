/*
 * Code-behind for a Xamarin.Forms page that loads its compiled XAML and logs a fixed message each
 * time the page appears or disappears.
 */
using CustomerApp.ViewModels;
using FreshMvvmExtended;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CustomerApp.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MorePage : ContentPage
    {
        /// <summary>
        /// Resolved in a field initializer, so a logger must already be registered with FreshIOC
        /// before any MorePage is constructed.
        /// </summary>
        private readonly Concrete.Mobile.Logging.Abstractions.ILogger _logger = FreshIOC.Container.Resolve<Concrete.Mobile.Logging.Abstractions.ILogger>();

        public MorePage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            _logger.Log("MorePageAppearing");
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            _logger.Log("MorePageDisappearing");
        }
    }
}
