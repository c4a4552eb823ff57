/*
 * Xamarin.Forms page whose code-behind loads its compiled XAML and logs a named event each time
 * the page appears or disappears.
 */
namespace CustomerApp.Pages {
    using global::Xamarin.Forms;
    using global::Xamarin.Forms.Xaml;
    
    
    [XamlCompilationAttribute(XamlCompilationOptions.Compile)]
    public partial class InstantAccessPage : global::Xamarin.Forms.ContentPage {
        
        /// <summary>
        /// Resolved from the container when the page is constructed, so ILogger must be registered
        /// before any instance is created.
        /// </summary>
        private readonly Concrete.Mobile.Logging.Abstractions.ILogger _logger = global::FreshMvvmExtended.FreshIOC.Container.Resolve<Concrete.Mobile.Logging.Abstractions.ILogger>();
        
        public InstantAccessPage() {
            this.InitializeComponent();
        }
        
        protected override void OnAppearing() {
            base.OnAppearing();
            // Pairs with the disappearing event below to bracket the page's visible lifetime.
            this._logger.Log("InstantAccessPageAppearing");
        }
        
        protected override void OnDisappearing() {
            base.OnDisappearing();
            this._logger.Log("InstantAccessPageDisappearing");
        }
    }
}
