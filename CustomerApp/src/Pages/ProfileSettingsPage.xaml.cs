/*
 * Profile settings page, compiled from XAML, that writes a log entry whenever it appears or
 * disappears, using a logger taken from the FreshIOC container.
 */
using Concrete.Mobile.Logging.Abstractions;
using FreshMvvmExtended;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace CustomerApp.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProfileSettingsPage : ContentPage
    {
        /// <summary>
        /// Resolved in the field initializer, so an ILogger must already be registered in the
        /// container when this page is constructed.
        /// </summary>
        private readonly ILogger _logger = FreshIOC.Container.Resolve<ILogger>();
        public ProfileSettingsPage()
        {
            InitializeComponent();
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            _logger.Log("ProfileSettingsPageAppearing");
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            _logger.Log("ProfileSettingsPageDisappearing");

        }
    }
}
