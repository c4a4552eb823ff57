/*
 * Page that loads its compiled XAML and logs an event each time it appears or disappears.
 */
using Concrete.Mobile.Logging.Abstractions;
using FreshMvvmExtended;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CustomerApp.Pages
{
    [XamlCompilation (XamlCompilationOptions.Compile)]
    public partial class OfferRequestListPage : ContentPage
	{
		/// <summary>
		/// Resolved as the page is constructed, so an ILogger must already be registered in the
		/// container.
		/// </summary>
		private readonly ILogger _logger = FreshIOC.Container.Resolve<ILogger>();

		public OfferRequestListPage ()
		{
			InitializeComponent ();
		}

        protected override void OnAppearing()
        {
            base.OnAppearing();

            _logger.Log("OfferRequestListPageAppearing", null);

        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            _logger.Log("OfferRequestListPageDisappearing", null);

        }

    }
}
