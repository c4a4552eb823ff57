/*
 * Code-behind for a XAML page that loads its compiled layout and logs each appearance and
 * disappearance through a logger resolved from the FreshIOC container.
 */
using CustomerApp.ViewModels;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using FreshMvvmExtended;
using Concrete.Mobile.Logging.Abstractions;

namespace CustomerApp.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PhotoUploadPage : ContentPage
    {
        /// <summary>
        /// Resolved once per page instance, as the field initializer runs before the constructor
        /// body.
        /// </summary>
        readonly ILogger _logger = FreshIOC.Container.Resolve<ILogger>();

        public PhotoUploadPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Concatenation adds no separator, so the logged name is "PhotoUploadPageAppearing".
            _logger.Log(nameof(PhotoUploadPage) + "Appearing", null);
        }


        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            _logger.Log(nameof(PhotoUploadPage) + "Disappearing", null);
        }
    }
}
