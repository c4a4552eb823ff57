/*
 * A popup page that builds its XAML-defined layout and logs an event each time it appears or
 * disappears.
 */
using Rg.Plugins.Popup.Pages;
using Concrete.Mobile.Logging.Abstractions;
using FreshMvvmExtended;

namespace CustomerApp.Pages
{    
    public partial class ActionSheetPage : PopupPage
    {
        /// <summary>
        /// Resolved from the FreshIOC container while the page is constructed, so an ILogger must
        /// already be registered.
        /// </summary>
        private readonly ILogger _logger = FreshIOC.Container.Resolve<ILogger>();

        public ActionSheetPage()
        {
            InitializeComponent ();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            _logger.Log("ActionSheetPageAppearing", null);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            _logger.Log("ActionSheetPageDisappearing", null);
        }
    }
}
