/*
 * Code-behind for a XAML page that logs an event whenever the page appears or disappears, through
 * a logger taken from the FreshIOC container.
 */
using Concrete.Mobile.Logging.Abstractions;
using FreshMvvmExtended;
using System.Collections.Generic;
using Xamarin.Forms.Xaml;

namespace CustomerApp.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InterestedListingsPage
    {
        /// <summary>
        /// Resolved when the page is constructed, so ILogger must already be registered in the
        /// container by then.
        /// </summary>
        private readonly ILogger _logger = FreshIOC.Container.Resolve<ILogger>();

        public InterestedListingsPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // The cast selects the dictionary overload of Log and sends no extra properties.
            _logger.Log("InterestedListingsPageAppearing", (IDictionary<string, string>)null);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            _logger.Log("InterestedListingsPageDisappearing", (IDictionary<string, string>)null);
        }
    }
}
