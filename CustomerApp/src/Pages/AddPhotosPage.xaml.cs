/*
 * Code-behind for a compiled XAML page that logs an entry each time the page appears or
 * disappears.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Concrete.Mobile.Logging.Abstractions;

namespace CustomerApp.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddPhotosPage : ContentPage
    {
        /// <summary>
        /// The logger is resolved from the container once per page instance, during construction.
        /// </summary>
        private readonly ILogger _logger = FreshMvvmExtended.FreshIOC.Container.Resolve<ILogger>();

        public AddPhotosPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            _logger.Log("AddPhotosPageAppearing");
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            _logger.Log("AddPhotosPageDisappearing");
        }
    }
}
