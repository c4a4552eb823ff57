using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CustomerApp
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RequestFormItemIncompleteTemplate : ContentView
    {
        public RequestFormItemIncompleteTemplate()
        {
            // Builds the XAML row for a step not yet reached; the label binds Name.
            InitializeComponent();
        }
    }
}
