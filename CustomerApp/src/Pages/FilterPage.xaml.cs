/*
 * A Xamarin.Forms page that takes a logger from the FreshIOC container when it is built and logs
 * one named event each time it appears or disappears.
 */
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Concrete.Mobile.Logging.Abstractions;
using FreshMvvmExtended;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CustomerApp.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FilterPage : ContentPage
    {

        /// <summary>
        /// Field initializers run before the constructor body, so ILogger must already be
        /// registered in the container when the page is created.
        /// </summary>
        private readonly ILogger _logger = FreshIOC.Container.Resolve<ILogger>();

        public FilterPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The base handler runs first, and the log call comes after it.
            _logger.Log("FilterPageAppearing", null);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            _logger.Log("FilterPageDisappearing", null);
        }
    }
}
