/*
 * Code-behind for a compiled XAML page that logs an entry each time the page appears or
 * disappears, using a logger resolved from the IoC container.
 */
namespace CustomerApp.Pages {

    using global::Concrete.Mobile.Logging.Abstractions;
    using global::Xamarin.Forms;
    using global::Xamarin.Forms.Xaml;

    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class AccountOverviewPage : global::Xamarin.Forms.ContentPage {
        
        /// <summary>
        /// Resolved during construction, so an ILogger must be registered in the container before
        /// this page is created.
        /// </summary>
        private readonly ILogger _logger = FreshMvvmExtended.FreshIOC.Container.Resolve<ILogger>();
        
        public AccountOverviewPage() {
            this.InitializeComponent();
        }
        
        protected override void OnAppearing() {
            base.OnAppearing();
            this._logger.Log("AccountOverviewPageAppearing", null);
        }
        
        protected override void OnDisappearing() {
            base.OnDisappearing();
            this._logger.Log("AccountOverviewPageDisappearing", null);
        }
    }
}
