/*
 * Code-behind for a Xamarin.Forms page whose XAML layout is compiled at build time.
 */
using UXDivers.Grial;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CustomerApp.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ShowingsHistoryPage : ContentPage
    {
        public ShowingsHistoryPage()
        {
            // Builds the XAML-declared controls; named elements are unusable until this runs.
            InitializeComponent();
        }
    }
}
