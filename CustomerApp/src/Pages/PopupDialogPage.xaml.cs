/*
 * Popup page whose layout and controls come entirely from its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Pages;

namespace CustomerApp.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PopupDialogPage : PopupPage
    {
        public PopupDialogPage()
        {
            // Builds the XAML-declared layout; named controls are null before this.
            InitializeComponent();
        }
    }
}
