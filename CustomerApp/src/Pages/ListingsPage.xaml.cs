/*
 * Code-behind for a XAML page that loads its compiled markup in the constructor. It logs a message
 * when it appears and another when it disappears, using a logger taken from the container.
 */
using CustomerApp.Common.Interfaces;
using CustomerApp.Views;

using Concrete.Mobile.Logging.Abstractions;

using FreshMvvmExtended;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CustomerApp.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ListingsPage : ContentPage
    {
        private readonly ILogger _logger = FreshIOC.Container.Resolve<ILogger>();

        public ListingsPage()
        {
            // Loads the XAML-defined content, which must happen before any named element from the
            // markup is used.
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            _logger.Log("ListingsPageAppearing");
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            _logger.Log("ListingsPageDisappearing");
        }
    }
}
