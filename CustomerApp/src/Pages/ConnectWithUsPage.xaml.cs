/*
 * Builds the XAML-defined page and logs an event each time it appears or disappears, using a
 * logger taken from the FreshIOC container.
 */
using Concrete.Mobile.Logging.Abstractions;
using CustomerApp.ViewModels;
using CustomerApp.Views;
using FreshMvvmExtended;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CustomerApp.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ConnectWithUsPage : ContentPage
	{
		/// <summary>
		/// Resolved when the page is constructed, so the logger must already be registered in the
		/// container.
		/// </summary>
		private readonly ILogger _logger = FreshIOC.Container.Resolve<ILogger>();
		public ConnectWithUsPage()
		{
			InitializeComponent();
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
			_logger.Log("ConnectWithUsPageAppearing", null);
		}

		protected override void OnDisappearing()
		{
			base.OnDisappearing();
			_logger.Log("ConnectWithUsPageDisappearing", null);
		}
	}
}
