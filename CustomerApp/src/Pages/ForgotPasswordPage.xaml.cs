/*
 * Xamarin.Forms content page whose code-behind builds its XAML layout and writes a log entry each
 * time the page appears or disappears.
 */
using FreshMvvmExtended;
using Xamarin.Forms;

using Concrete.Mobile.Logging.Abstractions;

namespace CustomerApp.Pages
{
    public partial class ForgotPasswordPage : ContentPage
    {
        /// <summary>
        /// Resolved from the FreshIOC container when the page is constructed, so an ILogger
        /// registration must exist before any instance is created.
        /// </summary>
        readonly ILogger _logger = FreshIOC.Container.Resolve<ILogger>();

        public ForgotPasswordPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            _logger.Log("ForgotPasswordPageAppearing");
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            _logger.Log("ForgotPasswordPageDisappearing");
        }
    }
}
