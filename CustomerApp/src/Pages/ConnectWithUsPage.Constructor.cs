/*
 * Builds the page's controls from its compiled XAML markup when the page is constructed.
 */
using FormsToolkit;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CustomerApp.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConnectWithUsPage : ContentPage
    {
        public ConnectWithUsPage()
        {
			// Loads the XAML markup; named controls stay null until this call returns.
			InitializeComponent();
        }
    }
}
