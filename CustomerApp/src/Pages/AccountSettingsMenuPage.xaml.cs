/*
 * Xamarin.Forms page that takes a logger from the FreshIOC container when it is built, then logs a
 * named event each time the page appears or disappears.
 */
using Concrete.Mobile.Logging.Abstractions;
using FreshMvvmExtended;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CustomerApp.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AccountSettingsMenuPage : ContentPage
    {
        private readonly ILogger _logger;

        public AccountSettingsMenuPage()
        {
            // An ILogger must already be registered in FreshIOC before this page is created.
            _logger = FreshIOC.Container.Resolve<ILogger>();
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The base call runs before logging, and null means no extra data goes with the event.
            _logger.Log("AccountSettingsPageAppearing", null);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            _logger.Log("AccountSettingsPageDisappearing", null);
        }

    }
}
