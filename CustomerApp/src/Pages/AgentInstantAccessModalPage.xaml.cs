/*
 * A popup page that logs a fixed event name each time it appears or disappears, using a logger
 * resolved from the FreshIOC container.
 */
using Concrete.Mobile.Logging.Abstractions;
using Rg.Plugins.Popup.Pages;
using FreshMvvmExtended;

namespace CustomerApp.Pages
{
    public partial class AgentInstantAccessModalPage : PopupPage
	{
        /// <summary>
        /// The logger is resolved as each page is constructed, so it must be registered in the
        /// container before the page is created.
        /// </summary>
        private readonly ILogger _Logger = FreshIOC.Container.Resolve<ILogger>();

        public AgentInstantAccessModalPage ()
		{
			InitializeComponent ();
		}

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The event is logged after the base popup handling has run.
            _Logger.Log("AgentInstantAccessModalPageAppearing");
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            _Logger.Log("AgentInstantAccessModalPageDisappearing");
        }
    }
}
