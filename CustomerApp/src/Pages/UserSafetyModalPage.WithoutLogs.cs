/*
 * Popup page whose constructor only loads its compile-time-built XAML layout.
 */
namespace CustomerApp.Pages;

using CustomerApp.Common;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class UserSafetyModalPage : PopupPage
{
    public UserSafetyModalPage()
    {
        // Creates the XAML-declared controls; without this call the popup has no content.
        this.InitializeComponent();
    }
}
