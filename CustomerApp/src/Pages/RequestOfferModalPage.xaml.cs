/*
 * Code-behind for a popup page whose layout comes from compiled XAML; constructing it only loads
 * that markup.
 */
using CustomerApp.Common.Constants;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CustomerApp.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RequestOfferModalPage : PopupPage
    {
        public RequestOfferModalPage()
        {
            // Builds the XAML-declared controls; without this call the popup shows nothing.
            InitializeComponent();
        }
    }
}
