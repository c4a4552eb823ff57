/*
 * Xamarin.Forms page that builds its XAML layout and logs an entry whenever it appears or
 * disappears, using a logger taken from the FreshIOC container.
 */
using Concrete.Mobile.Logging.Abstractions;
using FreshMvvmExtended;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CustomerApp.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OfferRequestDetailsPage : ContentPage
    {
        /// <summary>
        /// Resolved during construction, so an ILogger must be registered in FreshIOC before this
        /// page is created.
        /// </summary>
        private readonly ILogger _logger = FreshIOC.Container.Resolve<ILogger>();
        
        public OfferRequestDetailsPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Appearing and disappearing strings let logs trace page navigation.
            _logger.Log("OfferRequestDetailsPageAppearing");
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            _logger.Log("OfferRequestDetailsPageDisappearing");
        }
    }
}
