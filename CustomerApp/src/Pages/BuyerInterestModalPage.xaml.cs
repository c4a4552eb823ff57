/*
 * Code-behind for a Rg.Plugins.Popup overlay page whose whole layout comes from its compiled XAML.
 */
using Rg.Plugins.Popup.Pages;
using CustomerApp.Common.Constants;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CustomerApp.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BuyerInterestModalPage : PopupPage
    {
        public BuyerInterestModalPage()
        {
            // Builds the XAML-declared controls; nothing else is set up here.
            InitializeComponent();
        }
    }
}
