/*
 * Code-behind for a XAML page compiled at build time; the constructor only loads the
 * markup-defined UI.
 */
using CustomerApp.Common;
using CustomerApp.ViewModels;
using CustomerApp.Views;
using UXDivers.Grial;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CustomerApp.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SavedSearchesPage : ContentPage
    {
        public SavedSearchesPage()
        {
            // Builds the element tree declared in XAML; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
