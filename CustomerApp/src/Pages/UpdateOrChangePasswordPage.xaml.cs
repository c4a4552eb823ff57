/*
 * Code-behind for a compiled XAML page that logs a fixed event name each time the page appears or
 * disappears, using a logger resolved from the FreshIOC container.
 */
using FreshMvvmExtended;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Concrete.Mobile.Logging.Abstractions;

namespace CustomerApp.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UpdateOrChangePasswordPage : ContentPage
    {
        /// <summary>
        /// Resolved in a field initializer, so the logger is in place before the constructor runs
        /// InitializeComponent.
        /// </summary>
        readonly ILogger _logger = FreshIOC.Container.Resolve<ILogger>();

        public UpdateOrChangePasswordPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            _logger.Log("UpdateOrChangePasswordPageAppearing");
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            _logger.Log("UpdateOrChangePasswordPageDisappearing");
        }
    }
}
