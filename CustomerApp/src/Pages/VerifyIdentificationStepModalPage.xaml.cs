/*
 * A popup page whose layout comes from its XAML, compiled at build time.
 */
namespace CustomerApp.Pages {
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class VerifyIdentificationStepModalPage : global::Rg.Plugins.Popup.Pages.PopupPage {
        
        public VerifyIdentificationStepModalPage() {
            // Builds the XAML layout; named controls stay null until this runs.
            this.InitializeComponent();
        }
    }
}
