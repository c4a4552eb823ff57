/*
 * Popup page whose code-behind only logs when it appears and disappears, using a logger taken from
 * the FreshIOC container.
 */
using FreshMvvmExtended;
using Concrete.Mobile.Logging.Abstractions;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms.Xaml;

namespace CustomerApp.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FeedbackNotificationModalPage : PopupPage
    {
        #region Private variables and properties

        /// <summary>
        /// Resolved once per page instance, before InitializeComponent runs, because field
        /// initializers execute ahead of the constructor body.
        /// </summary>
        private readonly ILogger _Logger = FreshIOC.Container.Resolve<ILogger>();

        #endregion

        public FeedbackNotificationModalPage()
        {
            InitializeComponent();
        }

        #region Overriden methods

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Logged after the base call, so it follows PopupPage's own appearing handling.
            _Logger.Log("FeedbackNotificationModalPageAppearing");
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            _Logger.Log("FeedbackNotificationModalPageDisappearing");
        }

        #endregion
    }
}
