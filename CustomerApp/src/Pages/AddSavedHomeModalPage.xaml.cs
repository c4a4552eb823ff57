/*
 * Code-behind for a page compiled from XAML; the constructor only builds its declared controls.
 */
using Xamarin.Forms.Xaml;

namespace CustomerApp.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddSavedHomeModalPage
    {
        public AddSavedHomeModalPage()
        {
            InitializeComponent();
        }
    }
}
