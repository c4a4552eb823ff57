using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CustomerApp.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VerificationStepPage : ContentPage
    {
        public VerificationStepPage()
        {
            // Builds the compiled XAML; bindings show nothing until a BindingContext is assigned.
            InitializeComponent();
        }
    }
}
