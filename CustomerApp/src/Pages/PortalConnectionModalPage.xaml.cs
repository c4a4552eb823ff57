/*
 * Code-behind for a popup page whose layout comes from XAML compiled at build time.
 */
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Pages;

namespace CustomerApp.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PortalConnectionModalPage : PopupPage
    {
        public PortalConnectionModalPage()
        {
            // Builds the controls declared in XAML; without this call the popup shows nothing.
            InitializeComponent();
        }
    }
}
