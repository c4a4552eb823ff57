/*
 * Xamarin.Forms page, with its XAML compiled at build time, that writes a log entry each time it
 * appears or disappears, using a logger taken from the FreshIOC container.
 */
using Concrete.Mobile.Logging.Abstractions;
using FreshMvvmExtended;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CustomerApp.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HousingMarketPage : ContentPage
    {
        /// <summary>
        /// Field initializers run before the constructor, so an ILogger must already be registered
        /// when the page is created.
        /// </summary>
        private readonly ILogger _logger = FreshIOC.Container.Resolve<ILogger>();

        public HousingMarketPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            _logger.Log("HousingMarketPageAppearing");
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            _logger.Log("HousingMarketPageDisappearing");
        }
    }
}
