/*
 * Code-behind for a XAML page that builds its view and logs a fixed message whenever the page
 * appears or disappears, through a logger taken from the FreshIOC container.
 */
using FreshMvvmExtended;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CustomerApp.Common.Constants;
using ILogger = Concrete.Mobile.Logging.Abstractions.ILogger;

namespace CustomerApp.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConfirmPhoneNumberPage
    {
        /// <summary>
        /// Resolved once per page instance, before the constructor body runs.
        /// </summary>
        ILogger _logger = FreshIOC.Container.Resolve<ILogger>();
        public ConfirmPhoneNumberPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            _logger.Log("ConfirmPhoneNumberPageAppearing");
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            _logger.Log("ConfirmPhoneNumberPageDisappearing");
        }
    }
}
