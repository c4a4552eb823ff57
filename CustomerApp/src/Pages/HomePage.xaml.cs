/*
 * Xamarin.Forms page whose code-behind loads its compiled XAML and logs a message each time the
 * page appears or disappears, using a logger taken from the FreshIOC container.
 */
using Concrete.Mobile.Logging.Abstractions;
using CustomerApp.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using FreshMvvmExtended;

namespace CustomerApp.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomePage : ContentPage
    {
        /// <summary>
        /// Resolved when the page is constructed, so an ILogger must be registered in the container
        /// before any HomePage is created.
        /// </summary>
        readonly ILogger _logger = FreshIOC.Container.Resolve<ILogger>();

        public HomePage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            _logger.Log("HomePageAppearing");
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            _logger.Log("HomePageDisappearing");
        }
    }
}
