/*
 * Code-behind for the reset-password page that loads its compiled XAML and logs an entry each time
 * the page appears or disappears, using a logger resolved from the FreshIOC container.
 */
using CustomerApp.Common.Constants;
using FreshMvvmExtended;
using Concrete.Mobile.Logging.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CustomerApp.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ResetPasswordPage : ContentPage
    {
        /// <summary>
        /// Resolved when the page is constructed, so an ILogger must already be registered in the
        /// container by then.
        /// </summary>
        private readonly ILogger _logger = FreshIOC.Container.Resolve<ILogger>();

        public ResetPasswordPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            _logger.Log("ResetPasswordPageAppearing");
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            _logger.Log("ResetPasswordPageDisappearing");
        }
    }
}
