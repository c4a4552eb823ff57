/*
 * Code-behind for a content view whose XAML markup is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CustomerApp
{
    [XamlCompilation (XamlCompilationOptions.Compile)]
    public partial class RequestFormItemCompletedTemplate : ContentView
    {
        public RequestFormItemCompletedTemplate()
        {
			// Builds the child elements declared in the XAML; without this call the view stays
			// empty.
			InitializeComponent ();
        }
    }
}
